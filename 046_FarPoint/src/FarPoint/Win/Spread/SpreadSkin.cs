/*
 * Bundles named cell styles for the sheet areas, three header state styles, a status bar skin and
 * renderers for the interface, scroll bars, selection, focus, sparkline groups and dynamic arrays,
 * along with overridable layout metrics. Apply and ApplyToView attach the skin to a SpreadView.
 * They push the renderers onto the view and its scroll bars, run Apply(SheetView) on each sheet
 * while the owner reports IsInitialized false, and record the view by weak reference. Property
 * setters call OnChanged, which reapplies the skin to every recorded live view and then raises
 * Changed. Skins can be copied by sharing or by duplicating their styles and renderers, and can be
 * round-tripped through XML with Serialize and Deserialize.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides a default skin for Spread. Inherit from <see cref="SpreadSkin"/> and override appropriately to create an altered rendering.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SpreadSkinConverter2))]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class SpreadSkin : ISerializeSupport, ICloneable
    {
        #region Variables and Constructors

        /// <summary>
        /// Per-area styles. Apply(SheetView) registers each non-null one with a sheet and makes the
        /// sheet's matching area style inherit from it by name. When one of these is null, the
        /// sheet's matching area style is cleared instead.
        /// </summary>
        NamedStyle defaultStyle;
        NamedStyle columnHeaderDefaultStyle;
        NamedStyle columnFooterDefaultStyle;
        NamedStyle rowHeaderDefaultStyle;
        NamedStyle cornerDefaultStyle;
        NamedStyle _cornerFooterDefaultStyle;
        /// <summary>
        /// The full constructor falls back to StatusBarDefaultSkin.DefaultStatusBarSkin when no
        /// status bar skin is given, but the parameterless constructor leaves this null.
        /// ApplyToView skips reskinning the status bar while it is null.
        /// </summary>
        StatusBarSkin statusBarDefaultStyle;

        /// <summary>
        /// Field names differ from their properties: _headerActiveStyle backs HeaderSelectedStyle,
        /// _headerSelectedStyle backs HeaderContainsSelectedStyle, and _headerHoverStyle backs
        /// HeaderHoverStyle. Serialize writes the field-style names as XML element names, and
        /// Deserialize maps them back.
        /// </summary>
        StyleInfo _headerActiveStyle, _headerHoverStyle, _headerSelectedStyle;

        /// <summary>
        /// ApplyToView hands the interface, scroll bar, selection and focus renderers to each view.
        /// The sparkline group and dynamic array renderers are only stored, copied and serialized
        /// here; ApplyToView does not push them.
        /// </summary>
        IInterfaceRenderer interfaceRenderer;
        IScrollBarRenderer scrollBarRenderer;
        ISelectionRenderer selectionRenderer;
        IFocusIndicatorRenderer focusRenderer;
        IFocusIndicatorRenderer _sparkGroupFocusRenderer;
        ISelectionRenderer dynamicArrayRenderer;
        ISelectionRenderer dynamicArrayErrorRenderer;

        /// <summary>
        /// These are static, so the first read of MenuRenderer or ContextMenuRenderer creates one
        /// instance that every skin then shares.
        /// </summary>
        static ToolStripRenderer menuRenderer, contextMenuRenderer;

        /// <summary>
        /// Backing delegate for Changed. The add and remove accessors update it with a
        /// compare-and-swap loop instead of a lock.
        /// </summary>
        EventHandler onChanged;

        /// <summary>
        /// Weak references to the SpreadView instances this skin has been applied to, so recording
        /// a view never keeps it alive. OnChanged walks this list to reapply the skin and prunes
        /// entries whose target was collected. Every access goes through viewsLock.
        /// </summary>
        ArrayList views = new ArrayList();
        private object viewsLock = new object();

        NamedStyle _filterBarHeaderDefaultStyle;
        NamedStyle _filterBarDefaultStyle;
        /// <summary>
        /// Set to true for the duration of ApplyToView. Apply(SheetView) also sets it when it was
        /// false on entry and restores it before cascading to child views. Derived skins reach it
        /// through Applying.
        /// </summary>
        internal bool applying;
        /// <summary>
        /// ApplyToView and Apply(SheetView) compare this name with "Classic" to pick visual style
        /// settings, and Save(skin, null) builds its default file name from it.
        /// </summary>
        string skinName = String.Empty;

        /// <summary>
        /// Leaves every style, renderer and the status bar skin null. The attribute hides this
        /// constructor from editor completion lists.
        /// </summary>
        [
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public SpreadSkin()
        {

        }

        /// <summary>
        /// Shares, not copies: the new skin refers to the same NamedStyle, StyleInfo and renderer
        /// objects as the source, so editing one of those objects changes both skins. A null source
        /// leaves every member null.
        /// </summary>
        public SpreadSkin(SpreadSkin source)
        {
            CloneFrom(source);
        }

        /// <summary>
        /// With dereference true, styles and header styles are cloned, and renderers plus the
        /// status bar skin are cloned when they implement ICloneable; see CloneFrom for the exact
        /// rules.
        /// </summary>
        internal SpreadSkin(SpreadSkin source, bool dereference)
        {
            CloneFrom(source, dereference);
        }

        /// <summary>
        /// Starts as a sharing copy of the skin the given control currently uses, when both exist,
        /// and then takes the new name. The name is written to the field directly, so neither the
        /// default-skin guard on Name nor OnChanged is involved.
        /// </summary>
        public SpreadSkin(string name, RalraNo spread)
        {
            if(spread != null && spread.Skin != null)
            {
                CloneFrom(spread.Skin);               
            }
            skinName = name;
        }
        /// <summary>
        /// Provides a programming interface to create a fully-functional skin. For use with third-party renderers as well as FarPoint's renderers.
        /// </summary>
        public SpreadSkin(string name,  
                         IInterfaceRenderer interfaceRenderer, 
                         IScrollBarRenderer scrollBarRenderer, 
                         IFocusIndicatorRenderer focusIndicatorRenderer, 
                         ISelectionRenderer selectionRenderer,
                         NamedStyle defaultStyle,
                         NamedStyle columnHeaderDefaultStyle,
                         NamedStyle rowHeaderDefaultStyle,
                         NamedStyle cornerDefaultStyle):
            this( name,                          
                        interfaceRenderer,
                        scrollBarRenderer,
                        focusIndicatorRenderer,
                        selectionRenderer,
                        defaultStyle,
                        columnHeaderDefaultStyle,
                        null, rowHeaderDefaultStyle, cornerDefaultStyle)
                                 
        {
            
        }

        /// <summary>
        /// Provides a programming interface to create a fully-functional skin. For use with third-party renderers as well as FarPoint's renderers.
        /// </summary>
        public SpreadSkin(string name,
                         IInterfaceRenderer interfaceRenderer,
                         IScrollBarRenderer scrollBarRenderer,
                         IFocusIndicatorRenderer focusIndicatorRenderer,
                         ISelectionRenderer selectionRenderer,
                         NamedStyle defaultStyle,
                         NamedStyle columnHeaderDefaultStyle,
                         NamedStyle columnFooterDefaultStyle,
                         NamedStyle rowHeaderDefaultStyle,
                         NamedStyle cornerDefaultStyle):
            this(name,
                        interfaceRenderer,
                        scrollBarRenderer,
                        focusIndicatorRenderer,
                        selectionRenderer,
                        defaultStyle,
                        columnHeaderDefaultStyle,
                        columnFooterDefaultStyle,
                        rowHeaderDefaultStyle,
                        cornerDefaultStyle,
                        cornerDefaultStyle,
                        null,
                         null)

        {

        }
        /// <summary>
        /// Provides a programming interface to create a fully-functional skin. For use with third-party renderers as well as FarPoint's renderers.
        /// </summary>
        public SpreadSkin(string name,
                         IInterfaceRenderer interfaceRenderer,
                         IScrollBarRenderer scrollBarRenderer,
                         IFocusIndicatorRenderer focusIndicatorRenderer,
                         ISelectionRenderer selectionRenderer,
                         NamedStyle defaultStyle,
                         NamedStyle columnHeaderDefaultStyle,
                         NamedStyle columnFooterDefaultStyle,
                         NamedStyle rowHeaderDefaultStyle,
                         NamedStyle cornerDefaultStyle,
                         NamedStyle filterBarDefaultStyle, 
                         NamedStyle filterBarHeaderDefaultStyle):
            this(name,
                        interfaceRenderer,
                        scrollBarRenderer,
                        focusIndicatorRenderer,
                        selectionRenderer,
                        defaultStyle,
                        columnHeaderDefaultStyle,
                        columnFooterDefaultStyle,
                        rowHeaderDefaultStyle,
                        cornerDefaultStyle,
                        cornerDefaultStyle,
                        filterBarDefaultStyle,
                        filterBarHeaderDefaultStyle)
        {

        }

        /// <summary>
        /// Provides a programming interface to create a fully-functional skin. For use with third-party renderers as well as FarPoint's renderers.
        /// </summary>
        public SpreadSkin(string name,
                         IInterfaceRenderer interfaceRenderer,
                         IScrollBarRenderer scrollBarRenderer,
                         IFocusIndicatorRenderer focusIndicatorRenderer,
                         ISelectionRenderer selectionRenderer,
                         NamedStyle defaultStyle,
                         NamedStyle columnHeaderDefaultStyle,
                         NamedStyle columnFooterDefaultStyle,
                         NamedStyle rowHeaderDefaultStyle,
                         NamedStyle cornerDefaultStyle,
                         NamedStyle cornerFooterDefaultStyle,
                         NamedStyle filterBarDefaultStyle, 
                         NamedStyle filterBarHeaderDefaultStyle):
            this(name,
                        interfaceRenderer,
                        scrollBarRenderer,
                        focusIndicatorRenderer,
                        selectionRenderer,
                        defaultStyle,
                        columnHeaderDefaultStyle,
                        columnFooterDefaultStyle,
                        rowHeaderDefaultStyle,
                        cornerDefaultStyle,
                        cornerFooterDefaultStyle,
                        filterBarDefaultStyle,
                        filterBarHeaderDefaultStyle, null)
        {

        }

        /// <summary>
        /// Provides a programming interface to create a fully-functional skin. For use with third-party renderers as well as FarPoint's renderers.
        /// </summary>
        public SpreadSkin(string name,
                    IInterfaceRenderer interfaceRenderer,
                         IScrollBarRenderer scrollBarRenderer,
                         IFocusIndicatorRenderer focusIndicatorRenderer,
                         ISelectionRenderer selectionRenderer,
                         NamedStyle defaultStyle,
                         NamedStyle columnHeaderDefaultStyle,
                         NamedStyle columnFooterDefaultStyle,
                         NamedStyle rowHeaderDefaultStyle,
                         NamedStyle cornerDefaultStyle,
                         NamedStyle cornerFooterDefaultStyle,
                         NamedStyle filterBarDefaultStyle,
                         NamedStyle filterBarHeaderDefaultStyle,
                         StatusBarSkin statusBarSkin)
        {
            // Every shorter public constructor ends here. The nine-argument form passes a null
            // column footer style. The ten-argument form reuses the corner style as the footer
            // corner style and passes null filter bar styles. The twelve-argument form also reuses
            // the corner style for the footer corner. The thirteen-argument form passes a null
            // status bar skin. Fields are assigned directly, so no Changed event is raised and the
            // default-skin guard is never consulted.
            this.skinName = name;
            this.interfaceRenderer = interfaceRenderer;
            this.scrollBarRenderer = scrollBarRenderer;
            this.focusRenderer = focusIndicatorRenderer;
            this.selectionRenderer = selectionRenderer;
            this.defaultStyle = defaultStyle;
            this.columnHeaderDefaultStyle = columnHeaderDefaultStyle;
            this.columnFooterDefaultStyle = columnFooterDefaultStyle;
            this.rowHeaderDefaultStyle = rowHeaderDefaultStyle;
            this.cornerDefaultStyle = cornerDefaultStyle;
            this._cornerFooterDefaultStyle = cornerFooterDefaultStyle;
            this._filterBarDefaultStyle = filterBarDefaultStyle;
            this._filterBarHeaderDefaultStyle = filterBarHeaderDefaultStyle;
            // The shorter constructors always pass null here, so skins built through them end up
            // with DefaultStatusBarSkin.DefaultStatusBarSkin.
            if (statusBarSkin != null)
            {
                this.statusBarDefaultStyle = statusBarSkin;
            }
            else
            {
                statusBarDefaultStyle = StatusBarDefaultSkin.DefaultStatusBarSkin;
            }
        }

        /// <summary>
        /// Copies every member from source; a null source copies nothing. With deref false, all
        /// references are shared, including the NamedStyle objects that Apply(SheetView) later
        /// edits by clearing self-referencing parents. With deref true, each NamedStyle and
        /// StyleInfo is cloned, and each renderer and the status bar skin is cloned when it
        /// implements ICloneable and shared otherwise.
        /// </summary>
        void CloneFrom(SpreadSkin source, bool deref = false)
        {
            if (source != null)
            {
                if(deref)
                {
                    // Goes through the Name property and therefore calls OnChanged. On an instance
                    // still being constructed, no views are recorded and no Changed handlers exist
                    // yet, so only the assignment takes effect.
                    Name = source.Name;

                    // Every renderer line follows this rule: clone when the object implements
                    // ICloneable, otherwise keep the same reference. A clone whose type does not
                    // implement the expected interface becomes null through the as cast.
                    interfaceRenderer = (source.interfaceRenderer != null) && (source.interfaceRenderer is ICloneable) ? (source.interfaceRenderer as ICloneable).Clone() as IInterfaceRenderer : source.interfaceRenderer;
                    scrollBarRenderer = (source.scrollBarRenderer != null && source.scrollBarRenderer is ICloneable) ? (source.scrollBarRenderer as ICloneable).Clone() as IScrollBarRenderer : source.scrollBarRenderer;
                    selectionRenderer = (source.selectionRenderer != null) && (source.selectionRenderer is ICloneable) ? (source.selectionRenderer as ICloneable).Clone() as ISelectionRenderer : source.selectionRenderer;
                    focusRenderer = (source.focusRenderer != null) && (source.focusRenderer is ICloneable) ? (source.focusRenderer as ICloneable).Clone() as IFocusIndicatorRenderer : source.focusRenderer;
                    this._sparkGroupFocusRenderer = (source._sparkGroupFocusRenderer != null) && (source._sparkGroupFocusRenderer is ICloneable) ? (source._sparkGroupFocusRenderer as ICloneable).Clone() as IFocusIndicatorRenderer : source._sparkGroupFocusRenderer;

                    defaultStyle = source.defaultStyle != null ? source.defaultStyle.Clone() as NamedStyle : null;
                    columnHeaderDefaultStyle = source.columnHeaderDefaultStyle != null ? source.columnHeaderDefaultStyle.Clone() as NamedStyle : null;
                    this.columnFooterDefaultStyle = source.columnFooterDefaultStyle != null ? source.columnFooterDefaultStyle.Clone() as NamedStyle : null;
                    this.rowHeaderDefaultStyle = source.rowHeaderDefaultStyle != null ? source.rowHeaderDefaultStyle.Clone() as NamedStyle : null;
                    cornerDefaultStyle = source.cornerDefaultStyle != null ? source.cornerDefaultStyle.Clone() as NamedStyle : null;
                    this._cornerFooterDefaultStyle = source._cornerFooterDefaultStyle != null ? source._cornerFooterDefaultStyle.Clone() as NamedStyle : null;
                    this._filterBarDefaultStyle = source._filterBarDefaultStyle != null ? source._filterBarDefaultStyle.Clone() as NamedStyle : null;
                    this._filterBarHeaderDefaultStyle = source._filterBarHeaderDefaultStyle != null ? source._filterBarHeaderDefaultStyle.Clone() as NamedStyle : null;
                    this.statusBarDefaultStyle = (source.statusBarDefaultStyle != null && source.statusBarDefaultStyle is ICloneable) ? (source.statusBarDefaultStyle as ICloneable).Clone() as StatusBarSkin : source.statusBarDefaultStyle;
                    // A renderer of type DynamicArrayCellRenderer, the type installed by the Reset
                    // methods, is not copied, so this skin's field keeps its own value. Any other
                    // value, null included, is cloned or shared by the same rule as the other
                    // renderers.
                    if (!(source.dynamicArrayErrorRenderer is DynamicArrayCellRenderer))
                    {
                        this.dynamicArrayErrorRenderer = (source.dynamicArrayErrorRenderer != null && (source.dynamicArrayErrorRenderer is ICloneable)) ? (source.dynamicArrayErrorRenderer as ICloneable).Clone() as ISelectionRenderer : source.dynamicArrayErrorRenderer;
                    }
                    if (!(source.dynamicArrayRenderer is DynamicArrayCellRenderer))
                    {
                        this.dynamicArrayRenderer = (source.dynamicArrayRenderer != null && (source.dynamicArrayRenderer is ICloneable)) ? (source.dynamicArrayRenderer as ICloneable).Clone() as ISelectionRenderer : source.dynamicArrayRenderer;
                    }
                    // These three assignments go through the header style setters, each of which
                    // calls OnChanged.
                    this.HeaderContainsSelectedStyle = source.HeaderContainsSelectedStyle != null ? source.HeaderContainsSelectedStyle.Clone() as StyleInfo : null;
                    this.HeaderHoverStyle = source.HeaderHoverStyle != null ? source.HeaderHoverStyle.Clone() as StyleInfo : null;
                    this.HeaderSelectedStyle = source.HeaderSelectedStyle != null ? source.HeaderSelectedStyle.Clone() as StyleInfo : null;
                }
                else
                {
                    // Sharing branch: every field, header styles included, ends up pointing at the
                    // same object as in source. The skin name is copied without the Name setter,
                    // so no default-skin check happens.
                    columnHeaderDefaultStyle = source.columnHeaderDefaultStyle;
                    columnFooterDefaultStyle = source.columnFooterDefaultStyle;
                    cornerDefaultStyle = source.cornerDefaultStyle;
                    _cornerFooterDefaultStyle = source._cornerFooterDefaultStyle;
                    defaultStyle = source.defaultStyle;
                    interfaceRenderer = source.interfaceRenderer;
                    scrollBarRenderer = source.scrollBarRenderer;
                    focusRenderer = source.focusRenderer;
                    _sparkGroupFocusRenderer = source._sparkGroupFocusRenderer;
                    skinName = source.skinName;
                    rowHeaderDefaultStyle = source.rowHeaderDefaultStyle;
                    selectionRenderer = source.selectionRenderer;
                    _filterBarDefaultStyle = source._filterBarDefaultStyle;
                    _filterBarHeaderDefaultStyle = source._filterBarHeaderDefaultStyle;
                    statusBarDefaultStyle = source.statusBarDefaultStyle;
                    dynamicArrayErrorRenderer = source.dynamicArrayErrorRenderer;
                    dynamicArrayRenderer = source.dynamicArrayRenderer;
                    HeaderContainsSelectedStyle = source.HeaderContainsSelectedStyle;
                    HeaderHoverStyle = source.HeaderHoverStyle;
                    HeaderSelectedStyle = source.HeaderSelectedStyle;
                }

            }
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="StyleInfo"/> used for column headers that have selected cells.
        /// 
        /// The "HeaderSelectedStyle" StyleInfo is used for column headers that are entirely contained in a cell range. For example, selecting 
        /// a whole column causes the header to be drawn using the style in "HeaderSelectedStyle". That style is overwritten by HeaderHoverStyle beneath the mouse.
        /// </summary>
        [
        FpDescription("SpreadSkin.HeaderSelectedStyle"),
        TypeConverter(typeof(StyleInfoConverter)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public StyleInfo HeaderSelectedStyle
        {
            get { return _headerActiveStyle; }
            set
            {
                // No default-skin check is made here. The value is stored, and OnChanged reapplies
                // the skin to every recorded view and raises Changed, even when the same object is
                // assigned again.
                _headerActiveStyle = value;
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="StyleInfo"/> used for column headers that are under the cursor.
        /// 
        /// The "HeaderHoverStyle" StyleInfo is used for column headers that are beneath the cursor. 
        /// It is drawn over the "HeaderSelectedStyle" when the cursor is present.
        /// </summary>
        [
        FpDescription("SpreadSkin.HeaderHoverStyle"),
        TypeConverter(typeof(StyleInfoConverter)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public StyleInfo HeaderHoverStyle
        {
            get { return _headerHoverStyle; }
            set
            {
                // Same behaviour as HeaderSelectedStyle: there is no change test, so every
                // assignment reapplies the skin to all recorded views.
                _headerHoverStyle = value;
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="StyleInfo"/> used for column headers that have cells in a cell range. 
        /// 
        /// The "HeaderContainsSelectedStyle" is used for headers with cell ranges that are not entirely selected. For example, a column header will use this
        /// StyleInfo when a user selects anything besides the entire column.
        /// </summary>
        [
        FpDescription("SpreadSkin.HeaderContainsSelectedStyle"),
        TypeConverter(typeof(StyleInfoConverter)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public StyleInfo HeaderContainsSelectedStyle
        {
            get { return _headerSelectedStyle; }
            set
            {
                // Stored in _headerSelectedStyle despite the property name. Serialize writes it
                // under the element name headerSelectedStyle.
                _headerSelectedStyle = value;
                OnChanged(EventArgs.Empty);
            }
        }


        /// <summary>
        /// Gets or sets the default style for the column headers.
        /// </summary>
        [
        FpDescription("SpreadSkin.ColumnHeaderDefaultStyle"),
        TypeConverter(typeof(NamedStyleConverter3)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public NamedStyle ColumnHeaderDefaultStyle
        {
            get { return columnHeaderDefaultStyle; }
            set 
            {
                // Skins that IsDefaultSpreadSkin recognises are read-only. Assigning to them
                // throws InvalidOperationException with a localized message. The same guard
                // protects the other area styles, the four main renderers, the sparkline group
                // renderer, Name and both filter bar styles.
                if (!IsDefaultSpreadSkin)
                {
                    columnHeaderDefaultStyle = value;
                    // Each assignment reapplies the skin to every recorded live view. Setting
                    // several properties in a row therefore costs one full reapplication per
                    // property.
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the default style for the column footers.
        /// </summary>
        [
        FpDescription("SpreadSkin.ColumnFooterDefaultStyle"),
        TypeConverter(typeof(NamedStyleConverter3)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public NamedStyle ColumnFooterDefaultStyle
        {
            get { return columnFooterDefaultStyle; }
            set
            {
                // This setter stores the value and calls OnChanged without the default-skin check
                // and without a change test.
                columnFooterDefaultStyle = value;
                OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the default style for the row headers.
        /// </summary>
        [
        FpDescription("SpreadSkin.RowHeaderDefaultStyle"),
        TypeConverter(typeof(NamedStyleConverter3)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public NamedStyle RowHeaderDefaultStyle
        {
            get
            {
                return rowHeaderDefaultStyle;
            }
            set
            {
                // Guarded like ColumnHeaderDefaultStyle. Apply(SheetView) later points each
                // sheet's RowHeaderDefault at this style's name.
                if (!IsDefaultSpreadSkin)
                {
                    rowHeaderDefaultStyle = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the default style for the sheet corner.
        /// </summary>
        [
        FpDescription("SpreadSkin.CornerDefaultStyle"),
        TypeConverter(typeof(NamedStyleConverter3)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public NamedStyle CornerDefaultStyle
        {
            get
            {
                return cornerDefaultStyle;
            }
            set
            {
                // Guarded like the other area styles. Apply(SheetView) uses it to parent the sheet
                // corner style.
                if (!IsDefaultSpreadSkin)
                {
                    cornerDefaultStyle = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the default style for the column footer sheet corner.
        /// </summary>
        [
       FpDescription("SpreadSkin.CornerFooterDefaultStyle"),
       TypeConverter(typeof(NamedStyleConverter3)),
       DefaultValue(null),
       NotifyParentProperty(true),
       RefreshProperties(RefreshProperties.All)
       ]
        public NamedStyle CornerFooterDefaultStyle
        {
            get
            {
                return _cornerFooterDefaultStyle;
            }
            set
            {
                // Guarded like the other area styles. The shorter constructors copy the corner
                // style object into this slot, so both slots can refer to one NamedStyle.
                if (!IsDefaultSpreadSkin)
                {
                    _cornerFooterDefaultStyle = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Named Style for the default style of the sheets involved.
        /// </summary>
        [
        FpDescription("SpreadSkin.DefaultStyle"),
        TypeConverter(typeof(NamedStyleConverter3)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public NamedStyle DefaultStyle
        {
            get
            {
                return defaultStyle;
            }
            set
            {
                // The default style also drives Renderer, GetBackColor and GetForeColor. When it
                // sets a note style, Apply(SheetView) can trigger a note refresh on the sheet.
                if (!IsDefaultSpreadSkin)
                {
                    defaultStyle = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }


        /// <summary>
        /// Gets or sets the Renderer for the Focus. 
        /// </summary>
        [
        FpDescription("SpreadSkin.FocusRenderer"),
        TypeConverter(typeof(FocusIndicatorRendererConverter)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public IFocusIndicatorRenderer FocusRenderer
        {
            get { return focusRenderer; }
            set
            {
                // The focus renderer is pushed to the view as view.FocusRenderer by ApplyToView.
                if (!IsDefaultSpreadSkin)
                {
                    focusRenderer = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }        
        /// <summary>
        /// Gets or sets the Renderer for the user interface.
        /// </summary>
        [
        FpDescription("SpreadSkin.InterfaceRenderer"),
        TypeConverter(typeof(InterfaceRendererConverter)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public IInterfaceRenderer InterfaceRenderer
        {
            get { return interfaceRenderer; }
            set
            {
                // Pushed to the view as view.InterfaceRenderer by ApplyToView.
                if (!IsDefaultSpreadSkin)
                {
                    interfaceRenderer = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Renderer for the selection.
        /// </summary>
        [
        FpDescription("SpreadSkin.SelectionRenderer"),
        TypeConverter(typeof(GradientSelectionRendererConverter)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public ISelectionRenderer SelectionRenderer
        {
            get { return selectionRenderer; }
            set
            {
                // Pushed to the view as view.SelectionRenderer by ApplyToView.
                if (!IsDefaultSpreadSkin)
                {
                    selectionRenderer = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// Internal hooks for derived skins. The base skin returns null for each of these, so any
        /// caller has to handle a null renderer.
        /// </summary>
        internal virtual IContentPainter PlainSheetInterfaceRenderer
        {
            get
            {
                return null;
            }
        }

        internal virtual MarqueeFocusRenderer UICopyRenderer
        {
            get
            {
                return null;
            }
        }

        internal virtual IFocusIndicatorRenderer FocusIndicatorRenderer
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the Renderer for the dynamic array formula 
        /// </summary>
        [
        FpDescription("SpreadSkin.DynamicArrayRenderer"),
        TypeConverter(typeof(GradientSelectionRendererConverter)),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public virtual ISelectionRenderer DynamicArrayRenderer
        {
            get { return dynamicArrayRenderer; }
            set
            {
                // Assigns the value and calls OnChanged only when the reference changes. There is
                // no default-skin check here.
                if (value != dynamicArrayRenderer)
                {
                    dynamicArrayRenderer = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The component model finds this method by name. The designer persists the property only
        /// when it holds something other than a DynamicArrayCellRenderer, and that includes null.
        /// </summary>
        private bool ShouldSerializeDynamicArrayRenderer()
        {
            return !(DynamicArrayRenderer is DynamicArrayCellRenderer);
        }

        private void ResetDynamicArrayRenderer()
        {
            // Installs a fresh DynamicArrayCellRenderer built with false; the error renderer's
            // reset passes true. Going through the setter means OnChanged runs when the reference
            // changes.
            this.DynamicArrayRenderer = new DynamicArrayCellRenderer(false);
        }       
        /// <summary>
        /// Gets or sets the renderer for the dynamic array error 
        /// </summary>
        [
        FpDescription("SpreadSkin.DynamicArrayErrorRenderer"),
        TypeConverter(typeof(GradientSelectionRendererConverter)),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public virtual ISelectionRenderer DynamicArrayErrorRenderer
        {
            get { return dynamicArrayErrorRenderer; }
            set
            {
                // Same change test as DynamicArrayRenderer: reassigning the same renderer raises
                // nothing.
                if (value != dynamicArrayErrorRenderer)
                {
                    dynamicArrayErrorRenderer = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        private bool ShouldSerializeDynamicArrayErrorRenderer()
        {
            // Mirrors ShouldSerializeDynamicArrayRenderer: a DynamicArrayCellRenderer is treated
            // as the unsaved default.
            return !(DynamicArrayErrorRenderer is DynamicArrayCellRenderer);
        }

        private void ResetDynamicArrayErrorRenderer()
        {
            this.DynamicArrayErrorRenderer = new DynamicArrayCellRenderer(true);
        }
 
        /// <summary>
        /// Gets or sets the Renderer for the Group Sparklines. 
        /// </summary>
        [
        FpDescription("SpreadSkin.SparklineGroupRenderer"),
        TypeConverter(typeof(FocusIndicatorRendererConverter)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public virtual IFocusIndicatorRenderer SparklineGroupRenderer
        {
            get { return _sparkGroupFocusRenderer; }
            set
            {
                // Combines the default-skin guard with a change test, so reassigning the current
                // renderer neither throws on a custom skin nor raises Changed.
                if (!IsDefaultSpreadSkin)
                {
                    if (_sparkGroupFocusRenderer != value)
                    {
                        _sparkGroupFocusRenderer = value;
                        OnChanged(EventArgs.Empty);
                    }
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// More renderer hooks that the base skin leaves null: the formula range, chart indicator,
        /// range focus and the three note or comment indicators.
        /// </summary>
        internal virtual HighlightFocusIndicatorRenderer FormulaRangeRenderer
        {
            get
            {
                return null;
            }
        }

        internal virtual HighlightFocusIndicatorRenderer ChartIndicatorRenderer
        {
            get
            {
                return null;
            }
        }

        internal virtual IFocusIndicatorRenderer RangeFocusIndicatorRenderer
        {
            get
            {
                return null;
            }
        }

        internal virtual INoteIndicatorRenderer NoteIndicatorRenderer
        {
            get
            {
                return null;
            }
        }

        internal virtual INoteIndicatorRenderer ActiveCommentIndicatorRenderer
        {
            get
            {
                return null;
            }
        }

        internal virtual INoteIndicatorRenderer ThreadedCommentIndicatorRenderer
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Gets or sets the Renderer for scrollbars.
        /// </summary>
        [
        FpDescription("SpreadSkin.ScrollBarRenderer"),
        TypeConverter(typeof(ScrollBarRendererConverter)),
        DefaultValue(null),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public IScrollBarRenderer ScrollBarRenderer
        {
            get { return scrollBarRenderer; }
            set
            {
                // The same renderer object is given to both the horizontal and the vertical scroll
                // bar in ApplyToView.
                if (!IsDefaultSpreadSkin)
                {
                    scrollBarRenderer = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the skin.
        /// </summary>
        [
        FpDescription("SpreadSkin.Name"),
        DefaultValue(""),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)
        ]
        public string Name
        {
            get { return skinName; }
            set
            {
                // Besides labelling the skin, the name selects behaviour. "Classic" turns the
                // view's and scroll bars' visual styles off in ApplyToView and sets sheet visual
                // styles to Auto in Apply(SheetView).
                if (!IsDefaultSpreadSkin)
                {
                    skinName = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="StatusBarSkin"/> used for StatusBar.
        /// </summary>
        [
        FpDescription("SpreadSkin.StatusBar"),
        DefaultValue(null), 
        TypeConverter(typeof(StatusBarSkinConverter)), 
        NotifyParentProperty(true), 
        RefreshProperties(RefreshProperties.All)
        ]
        public StatusBarSkin StatusBarSkin
        {
            get { return statusBarDefaultStyle; }
            set 
            {
                // No default-skin check here. OnChanged runs only when the reference changes, and
                // that reapplies the status bar skin only under the IsInitialized condition in
                // ApplyToView.
                if (this.statusBarDefaultStyle != value)
                {
                    this.statusBarDefaultStyle = value;
                    OnChanged(EventArgs.Empty);                    
                }
            }
        }

        /// <summary>
        /// Gets or sets the style to apply to the filter bar.
        /// </summary>
        /// <remarks>When <see cref="FarPoint.Win.Spread.FilterBar"/> is enabled, by default, it uses the style of the sheet.
        /// You can adjust its properties by changing this property.
        /// </remarks>
        [FpDescription("SpreadSkin.FilterBarDefaultStyle"),
        TypeConverter(typeof(NamedStyleConverter3)), DefaultValue(null),
        NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public NamedStyle FilterBarDefaultStyle
        {
            get 
            {
                return _filterBarDefaultStyle; 
            }
            set 
            {
                // Guarded like the area styles. Apply(SheetView) wires this style into
                // sheet.FilterBar.DefaultStyle.
                if (!IsDefaultSpreadSkin)
                {
                    _filterBarDefaultStyle = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the style to apply to the filter bar header.
        /// </summary>
        /// <remarks>When <see cref="FarPoint.Win.Spread.FilterBar"/> is enabled, by default, it uses the style of the sheet.
        /// You can adjust its properties by changing this property.
        /// </remarks>
        [FpDescription("SpreadSkin.FilterBarHeaderDefaultStyle"),
        TypeConverter(typeof(NamedStyleConverter3)), DefaultValue(null),
        NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public NamedStyle FilterBarHeaderDefaultStyle
        {
            get { return _filterBarHeaderDefaultStyle; }
            set 
            {
                // Guarded like the area styles. Apply(SheetView) wires this style into
                // sheet.FilterBarHeaderStyle.
                if (!IsDefaultSpreadSkin)
                {
                    _filterBarHeaderDefaultStyle = value;
                    OnChanged(EventArgs.Empty);
                }
                else
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
                }
            }
        }

        /// <summary>
        /// Gives derived skins read and write access to the flag that ApplyToView and
        /// Apply(SheetView) maintain while styling.
        /// </summary>
        protected bool Applying
        {
            get{ return applying;}
            set{applying = value;}
        }
        #endregion

        #region Events

        public event EventHandler Changed
        {
            add
            {
                // Reads the current delegate, builds the combined one, and publishes it with
                // Interlocked.CompareExchange. If another thread swapped the delegate in between,
                // the exchange returns that newer value, the comparison fails, and the loop
                // retries with it.
                EventHandler handler = this.onChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler) Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.onChanged, value2, comparand);
                }
                while (handler != comparand);

            }
            remove
            {
                // Same retry loop using Delegate.Remove. Removing a handler that was never added
                // leaves the delegate as it was.
                EventHandler handler = this.onChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler) Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.onChanged, value2, comparand);
                }
                while (handler != comparand);

            }
        }

        /// <summary>
        /// Reapplies the skin to every recorded view, then raises Changed. The whole walk runs
        /// under viewsLock. ApplyToView and the RemoveView it calls take the same lock again on
        /// this thread, which is allowed because the lock statement's Monitor is reentrant.
        /// </summary>
        protected virtual void OnChanged(EventArgs e)
        {
            lock (viewsLock)
            {
                ArrayList list = new ArrayList();
                // A snapshot of the list is walked, from the end. ApplyToView removes this view's
                // entry through RemoveView, appends a new one and may prune dead entries, so the
                // live list can change and shrink while it is walked.
                ArrayList snapshot = new ArrayList(views);
                // Example: with three entries where the middle view has been collected, the loop
                // applies the skin to the last view and then the first, and queues the middle
                // reference for removal after the walk.
                for (int i = snapshot.Count - 1; i >= 0; i--)
                {
                    WeakReference reference = snapshot[i] as WeakReference;
                    if(reference != null)
                    {
                        if(reference.IsAlive == false || reference.Target == null)
                        {
                            list.Add(reference);
                        }
                        else
                        {
                            ApplyToView((SpreadView)reference.Target);
                        }
                    }
                }

                // Remove references that are dead or null
                foreach (object o in list)
                {
                    views.Remove(o);
                }
            }

            // Changed is raised after the lock is released, so handlers never run while viewsLock
            // is held.
            if (this.onChanged != null)
            {
                // Fire off the change event
                onChanged(this, e);
            }
        }

        // Checks whether this instance is one of the default skins
        internal bool IsDefaultSpreadSkin
        {
            get
            {
                // Matches on GetHashCode, which this class keeps as the identity hash from object,
                // rather than on Equals. A skin whose members all equal a default skin's is
                // therefore not recognised on that basis alone.
                for (int i = 0; i < DefaultSpreadSkins.Skins.Length; ++i)
                {
                    if (DefaultSpreadSkins.Skins[i].GetHashCode() == this.GetHashCode())
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion
        /// <summary>
        /// Applies or reapplies the skin.
        /// </summary>
        public virtual void Apply(RalraNo spread)
        {
            // Works on the root workbook view. When GetRootWorkbook returns null, nothing is
            // applied and no view is recorded.
            SpreadView view = spread.GetRootWorkbook();
            if (view != null)
            {
                ApplyToView(view);
            }
        }

        internal void RemoveView(SpreadView view)
        {
            lock (viewsLock)
            {

                // Walks backwards so that RemoveAt never shifts entries still to be visited.
                // Besides the given view's entry, it also drops entries that are not WeakReference
                // objects and references whose target was collected.
                for (int i = views.Count - 1; i >= 0; i--)
                {
                    WeakReference reference = views[i] as WeakReference;
                    if (reference == null || reference.IsAlive == false || reference.Target == view)
                    {
                        views.RemoveAt(i);
                    }
                }
            }
        }

        internal void ApplyToView(SpreadView view)
        {
            // Moves the view from its previous skin to this one and pushes renderers and visual
            // styles. It then restyles sheets and the status bar under conditions, records the
            // view, notifies the owner and resets layout. For a null view, it only toggles
            // applying.
            this.applying = true;
            if (view != null)
            {
                // Remove the view from the old skin's list
                if (view.skin != null)
                {
                    // When the view already belongs to this skin, this removes its own entry, and
                    // the registration further down adds a fresh weak reference. That is why
                    // OnChanged walks a snapshot.
                    view.skin.RemoveView(view);
                }

                // Attach the view to this skin
                view.skin = this;

                // Example: a skin named "Classic" forces VisualStyles.Off. A skin with any other
                // name changes Off to Auto and leaves every other setting as it was.
                if (this.Name != null && this.Name == "Classic")
                {
                    view.VisualStyles = VisualStyles.Off;
                }
                else if (view.VisualStyles == VisualStyles.Off)
                {
                    view.VisualStyles = VisualStyles.Auto;
                }
                view.InterfaceRenderer = interfaceRenderer;

                // Each scroll bar may be absent; only the bars that exist receive the renderer.
                if (view.HorizontalScrollBar != null)
                {
                    view.HorizontalScrollBar.Renderer = scrollBarRenderer;
                }
                if (view.VerticalScrollBar != null)
                {
                    view.VerticalScrollBar.Renderer = scrollBarRenderer;
                }

                view.SelectionRenderer = selectionRenderer;
                view.FocusRenderer = focusRenderer;

                // Now apply them to the sheets
                if (view.Owner != null && view.Owner.IsInitialized == false)
                {
                    // Don't apply to sheets that have a skin while deserializing with the default skin
                    bool isSpecialCondition = view.Owner.CodeDomDeserializing && (view.Owner.Skin == DefaultSpreadSkins.Default);
                        
                    // Sheets are restyled only when the view has an owner whose IsInitialized is
                    // false. While that owner is CodeDom deserializing with
                    // DefaultSpreadSkins.Default as its skin, sheets that already have an
                    // ActiveSkin are skipped, so only sheets without one take this skin.
                    foreach (SheetView sheet in view.Sheets)
                    {
                        if (isSpecialCondition == false || sheet.ActiveSkin == null)
                        {
                            this.Apply(sheet);
                        }
                    }
                }
                // Runs after the sheets and turns visual styles off on both scroll bars for the
                // "Classic" skin. Other names leave the scroll bars' visual styles untouched.
                if (this.Name != null && this.Name == "Classic")
                {
                    if (view.HorizontalScrollBar != null)
                    {
                        view.HorizontalScrollBar.VisualStyles = VisualStyles.Off;
                    }
                    if (view.VerticalScrollBar != null)
                    {
                        view.VerticalScrollBar.VisualStyles = VisualStyles.Off;
                    }
                }
                // The status bar is reskinned under the same IsInitialized condition as the
                // sheets. It is repainted only when it is visible.
                if (view.Owner != null && view.Owner.IsInitialized != true && view.Owner != null && view.Owner.StatusBar2 != null)
                {
                    if (statusBarDefaultStyle != null)
                    {
                        view.Owner.StatusBar2.ApplySkin(statusBarDefaultStyle);
                    }
                    if (view.Owner.StatusBarVisible)
                    {
                        view.Owner.StatusBar2.Invalidate();
                    }
                }
                // Registers the view once. An existing entry whose Target is this view prevents a
                // duplicate, so repeated applies keep a single weak reference per view.
                lock (viewsLock)
                {
                    bool found = false;
                    foreach (object o in views)
                    {
                        WeakReference wr = (WeakReference)o;
                        if (wr.Target == view)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        // The entry's Target becomes null once the view is collected, which is
                        // exactly what OnChanged and RemoveView test for.
                        WeakReference reference = new WeakReference(view);
                        views.Add(reference);
                    }
                }
                // OnSkinApplied runs only when there is an owner, whereas ResetLayout runs for
                // every non-null view.
                if (view.Owner != null)
                    view.Owner.OnSkinApplied();
                view.ResetLayout();
            }
            // Cleared at the end of every call, including the null-view case, since the method has
            // no early return.
            this.applying = false;
        }                         

        public virtual void Apply(SheetView sheet)
        {
            // Applies the skin to one sheet in four stages. First it clears self-referencing
            // parents. Next it registers the skin's styles with the sheet and points each sheet
            // area style at a skin style by name. Finally it cascades to child sheets' views and
            // reapplies the sheet's own ActiveSkin. A sheet whose CanApplySpreadSkin is false is
            // left untouched.
            if (!sheet.CanApplySpreadSkin)
            {
                return;
            }

            // Keeps the caller's value. When ApplyToView calls in with applying already true, this
            // method leaves it true on return.
            bool old_applying = applying;
            if (false == old_applying)
            {
                applying = true;
            }
            
            // A style whose Parent equals its own Name is given a null parent. The edit is made on
            // the skin's own style objects, which any sharing copy of this skin also sees.
            // Example: a style named "Hdr" with Parent "Hdr" ends with Parent null.
            if(this.ColumnHeaderDefaultStyle != null && this.ColumnHeaderDefaultStyle.Name == this.ColumnHeaderDefaultStyle.Parent)
            {
                this.ColumnHeaderDefaultStyle.Parent = null;
            }
            if (this.FilterBarDefaultStyle != null && this.FilterBarDefaultStyle.Name == this.FilterBarDefaultStyle.Parent)
            {
                FilterBarDefaultStyle.Parent = null;
            }
            if (this.FilterBarHeaderDefaultStyle != null && this.FilterBarHeaderDefaultStyle.Name == FilterBarHeaderDefaultStyle.Parent)
            {
                FilterBarHeaderDefaultStyle.Parent = null;
            }
            if (this.ColumnFooterDefaultStyle != null && this.ColumnFooterDefaultStyle.Name == this.ColumnFooterDefaultStyle.Parent)
            {
                this.ColumnFooterDefaultStyle.Parent = null;
            }
            if (this.RowHeaderDefaultStyle != null && this.RowHeaderDefaultStyle.Name == this.RowHeaderDefaultStyle.Parent)
            {
                this.RowHeaderDefaultStyle.Parent = null;
            }
            if (this.CornerDefaultStyle != null && this.CornerDefaultStyle.Name == this.CornerDefaultStyle.Parent)
            {
                this.CornerDefaultStyle.Parent = null;
            }
            if (this.CornerFooterDefaultStyle != null && this.CornerFooterDefaultStyle.Name == this.CornerFooterDefaultStyle.Parent)
            {
                this.CornerFooterDefaultStyle.Parent = null;
            }

            if (this.DefaultStyle != null && this.DefaultStyle.Name == this.DefaultStyle.Parent)
            {
                this.DefaultStyle.Parent = null;
            }
            // Current skips styles found in DefaultStyleCollection.Styles. Every other non-null
            // skin style is added to the sheet's NamedStyles, so the names assigned as parents
            // below are registered with the sheet.
            if (!Current(ColumnHeaderDefaultStyle) && ColumnHeaderDefaultStyle != null)
            {
                sheet.NamedStyles.AddStyle(ColumnHeaderDefaultStyle);
            }
            if (!Current(FilterBarDefaultStyle) && FilterBarDefaultStyle != null)
            {
                sheet.NamedStyles.AddStyle(FilterBarDefaultStyle);
            }
            if (!Current(FilterBarHeaderDefaultStyle) && FilterBarHeaderDefaultStyle != null)
            {
                sheet.NamedStyles.AddStyle(FilterBarHeaderDefaultStyle);
            }
            if (!Current(ColumnFooterDefaultStyle) && ColumnFooterDefaultStyle != null)
            {
                sheet.NamedStyles.AddStyle(ColumnFooterDefaultStyle);
            }
            if (!Current(RowHeaderDefaultStyle) && RowHeaderDefaultStyle != null)
            {
                sheet.NamedStyles.AddStyle(RowHeaderDefaultStyle);
            }
            if (!Current(CornerDefaultStyle) && CornerDefaultStyle != null)
            {
                sheet.NamedStyles.AddStyle(CornerDefaultStyle);
            }
            if (!Current(CornerFooterDefaultStyle) && CornerFooterDefaultStyle != null)
            {
                sheet.NamedStyles.AddStyle(CornerFooterDefaultStyle);
            }
            if (!Current(DefaultStyle) && DefaultStyle != null)
            {
                sheet.NamedStyles.AddStyle(DefaultStyle);
            }
            // Each area follows the same three cases. If both the sheet style and the skin style
            // exist, the sheet style's parent is reset and then set to the skin style's name. If
            // only the skin style exists, a new NamedStyle whose parent is that name is installed.
            // If the skin style is null, the sheet's area style is cleared. Example: a sheet
            // default style with Parent "Old" and a skin default style named "Base" ends with
            // Parent "Base".
            if (sheet.DefaultStyle != null && this.DefaultStyle != null)
            {
                sheet.DefaultStyle.ResetParent();
                sheet.DefaultStyle.Parent = this.DefaultStyle.Name;
                // Notes are refreshed through UpdateNotes(-1, -1) only when the skin's default
                // style sets a note style and the sheet has AutoUpdateNotes on.
                if (this.DefaultStyle.IsNoteStyleSet() && sheet.AutoUpdateNotes)
                {
                    sheet.UpdateNotes(-1, -1);
                }
            }
            else if (this.DefaultStyle != null)
            {
                sheet.DefaultStyleInternal = new NamedStyle("", this.DefaultStyle.Name);
            }
            else if (this.DefaultStyle == null)
            {
                sheet.DefaultStyleInternal = null;
            }

            // For "Classic", the sheet's visual styles become Auto, while ApplyToView turns the
            // view's own visual styles off.
            if (this.Name != null && this.Name == "Classic")
            {
                sheet.VisualStyles = VisualStyles.Auto;
            }
            // The column footer, column header, filter bar, filter bar header, row header and
            // corner blocks below repeat the three-case pattern used for the default style.
            if (sheet.ColumnFooterDefault != null && this.ColumnFooterDefaultStyle != null)
            {
                sheet.ColumnFooterDefault.ResetParent();
                sheet.ColumnFooterDefault.Parent = this.ColumnFooterDefaultStyle.Name;

            }
            else if (this.ColumnFooterDefaultStyle != null)
            {
                sheet.ColumnFooterDefault = new NamedStyle("", this.ColumnFooterDefaultStyle.Name);
            }
            else if (this.ColumnFooterDefaultStyle == null)
            {
                // A skin without a column footer style removes the sheet's footer default rather
                // than leaving the old one in place.
                sheet.ColumnFooterDefault = null;
            }
            if (sheet.ColumnHeaderDefault != null && this.ColumnHeaderDefaultStyle != null)
            {
                sheet.ColumnHeaderDefault.ResetParent();
                sheet.ColumnHeaderDefault.Parent = this.ColumnHeaderDefaultStyle.Name;

            }
            else if (this.ColumnHeaderDefaultStyle != null)
            {
                sheet.ColumnHeaderDefault = new NamedStyle("", this.ColumnHeaderDefaultStyle.Name);
            }
            else if (this.ColumnHeaderDefaultStyle == null)
            {
                sheet.ColumnHeaderDefault = null;
            }

            if (sheet.FilterBar.DefaultStyle != null && this.FilterBarDefaultStyle != null)
            {
                sheet.FilterBar.DefaultStyle.ResetParent();
                sheet.FilterBar.DefaultStyle.Parent = this.FilterBarDefaultStyle.Name;
            }
            else if (this.FilterBarDefaultStyle != null)
            {
                // The filter bar's default style is reached through sheet.FilterBar, not directly
                // on the sheet.
                sheet.FilterBar.DefaultStyle = new NamedStyle("", this.FilterBarDefaultStyle.Name);
            }
            else if (this.FilterBarDefaultStyle == null)
            {
                sheet.FilterBar.DefaultStyle = null;
            }

            if (sheet.FilterBarHeaderStyle != null && this.FilterBarHeaderDefaultStyle != null)
            {
                sheet.FilterBarHeaderStyle.ResetParent();
                sheet.FilterBarHeaderStyle.Parent = this.FilterBarHeaderDefaultStyle.Name;
            }
            else if (this.FilterBarHeaderDefaultStyle != null)
            {
                sheet.FilterBarHeaderStyle = new NamedStyle("", this.FilterBarHeaderDefaultStyle.Name);
            }
            else if (this.FilterBarHeaderDefaultStyle == null)
            {
                sheet.FilterBarHeaderStyle = null;
            }

            if (sheet.RowHeaderDefault != null && this.RowHeaderDefaultStyle != null)
            {
                sheet.RowHeaderDefault.ResetParent();
                sheet.RowHeaderDefault.Parent = this.RowHeaderDefaultStyle.Name;
            }
            else if (this.RowHeaderDefaultStyle != null)
            {
                sheet.RowHeaderDefault = new NamedStyle("", this.RowHeaderDefaultStyle.Name);
            }
            else if (this.rowHeaderDefaultStyle == null)
            {
                sheet.RowHeaderDefault = null;
            }
            if (sheet.SheetCornerStyle2 != null && this.CornerDefaultStyle != null)
            {
                sheet.SheetCornerStyle.ResetParent();
                sheet.SheetCornerStyle.Parent = this.CornerDefaultStyle.Name;
            }
            else if (this.CornerDefaultStyle != null)
            {
                // When the skin has a corner style but the sheet has none, a new inheriting style
                // is installed through SheetCornerStyleInternal.
                sheet.SheetCornerStyleInternal = new NamedStyle("", this.CornerDefaultStyle.Name);
            }
            else if (this.CornerDefaultStyle == null)
            {
                sheet.SheetCornerStyleInternal = null;
            }

            // The footer corner is reparented only when its parent differs from the skin style's
            // name, so reapplying the same skin leaves that style untouched.
            if (sheet.ColumnFooterSheetCornerStyle2 != null && this.CornerFooterDefaultStyle != null)
            {
                if (sheet.ColumnFooterSheetCornerStyle2.Parent != this.CornerFooterDefaultStyle.Name)
                {
                    sheet.ColumnFooterSheetCornerStyleInternal.ResetParent();
                    sheet.ColumnFooterSheetCornerStyleInternal.Parent = this.CornerFooterDefaultStyle.Name;
                }
            }
            else if (this.CornerFooterDefaultStyle != null)
            {
                sheet.ColumnFooterSheetCornerStyleInternal = new NamedStyle("", this.CornerFooterDefaultStyle.Name);
            }
            else if (this.CornerFooterDefaultStyle == null)
            {
                sheet.ColumnFooterSheetCornerStyleInternal = null;
            }

            // Restored before the cascade below. ApplyToView sets and clears the flag on its own
            // for each child view.
            if (!old_applying)
            {
                applying = false;
            }

            // Child sheets are restyled by applying this skin to each view that contains them.
            // This also records those views for later OnChanged passes.
            ArrayList childsheets = sheet.GetChildSheets();
            foreach (SheetView childsheet in childsheets)
            {
                if (childsheet.ContainingViews != null)
                {
                    foreach (SpreadView childview in childsheet.ContainingViews)
                    {
                        this.ApplyToView(childview);
                    }
                }
            }
            // A sheet with its own ActiveSkin other than DefaultSkins.Default has that skin
            // applied after this one, so the ActiveSkin's settings win wherever they overlap.
            // Column header, column footer and row header visibility and AutoFilterMode are saved
            // first and put back afterwards, so those four settings survive that call.
            if (sheet.ActiveSkin != null && sheet.ActiveSkin != DefaultSkins.Default)
            {
                //Keep these properties unchanged.
                bool columnHeaderV = sheet.ColumnHeaderVisible;
                bool columnFooterV = sheet.ColumnFooterVisible;
                bool rowHeaderV = sheet.RowHeaderVisible;
                AutoFilterMode autoFilterMode = sheet.AutoFilterMode;
                sheet.ActiveSkin.Apply(sheet);
                sheet.RowHeaderVisible = rowHeaderV;
                sheet.ColumnFooterVisible = columnFooterV;
                sheet.ColumnHeaderVisible = columnHeaderV;
                sheet.AutoFilterMode = autoFilterMode;
            }
            // Runs last, after every style and skin change made to the sheet above.
            sheet.Worksheet.ClearCachedSheetStyle(false);
        }

        bool Current(NamedStyle style)
        {
            // A null style is never treated as built in; the callers in Apply(SheetView) also test
            // for null before adding.
            if (style == null)
            {
                return false;
            }
            // Array.IndexOf compares with Equals. Styles it finds in DefaultStyleCollection.Styles
            // are never added to a sheet's NamedStyles.
            return Array.IndexOf(DefaultStyleCollection.Styles, style) >= 0;
        }
        #region Save and Load Support

        /// <summary>
        /// Saves the skin to the specified file, if a file location is specified. If no file location is specified, the skin is saved to 
        /// the current directory.
        /// </summary>
        [FpDescription("SpreadSkin.SaveToFile")]
        public static void Save(SpreadSkin skin, string fileName)
        {
            // A null skin throws ArgumentNullException before any file work. A null fileName
            // becomes the skin name plus ".skn" in the current directory; for a skin named "Blue",
            // that is Blue.skn there.
            if (skin == null)
            {
                throw new ArgumentNullException("skin");
            }

            try
            {
                if (fileName == null)
                {
                    fileName = Path.Combine(Environment.CurrentDirectory, skin.Name + ".skn");
                }
                // The "SpreadSkin" name passed here is the same one both Load overloads pass, so
                // files written here load back through them.
                Serializer.SaveObject(skin, typeof(ISerializeSupport), fileName, "SpreadSkin");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the skin to the specified stream.
        /// </summary>
        [FpDescription("SpreadSkin.SaveToStream")]
        public static void Save(SpreadSkin skin, System.IO.Stream stream)
        {
            // Unlike the file overload, this one passes a null skin straight to
            // Serializer.SaveObject without checking it.
            Serializer.SaveObject(skin, typeof(ISerializeSupport), stream, "SpreadSkin");
        }

        /// <summary>
        /// Loads the SpreadSkin from the specified file.
        /// </summary>
        [FpDescription("SpreadSkin.LoadFromFile")]
        public static SpreadSkin Load(string fileName)
        {
            try
            {
                // Loads with the "SpreadSkin" name that Save uses and casts the result. An object
                // of another type throws InvalidCastException.
                return (SpreadSkin) Serializer.LoadObject(typeof(SpreadSkin), fileName, "SpreadSkin");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the skin from the specified stream.
        /// </summary>
        [FpDescription("SpreadSkin.LoadFromStream")]
        public static SpreadSkin Load(System.IO.Stream stream)
        {
            try
            {
                // Same name and cast as the file overload, reading from the caller's stream.
                return (SpreadSkin) Serializer.LoadObject(typeof(SpreadSkin), stream, "SpreadSkin");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the SpreadSkin to the specified XML writer.
        /// </summary>
        [FpDescription("SpreadSkin.SaveToXML")]
        public bool Serialize(XmlTextWriter w)
        {
            // Writes one child element per member. Name is skipped when null or of zero length,
            // and the sparkline renderer when null. The two dynamic array renderers are skipped
            // when null or a DynamicArrayCellRenderer, and each header style when null or IsEmpty.
            // The other renderers and styles go to SerializeObject as they are, null included.
            if (this.skinName != null && skinName.Length > 0)
            {
                Serializer.SerializeString(this.skinName, "Name", w);
            }

            Serializer.SerializeObject(focusRenderer, "FocusIndicatorRenderer", w);
            if(_sparkGroupFocusRenderer!= null)
                Serializer.SerializeObject(_sparkGroupFocusRenderer, "SparklineGroupRenderer", w);
            Serializer.SerializeObject(interfaceRenderer, "InterfaceRenderer", w);
            Serializer.SerializeObject(scrollBarRenderer, "ScrollBarRenderer", w);
            Serializer.SerializeObject(selectionRenderer, "SelectionRenderer", w);
            Serializer.SerializeObject(defaultStyle, "DefaultStyle", w);
            Serializer.SerializeObject(columnHeaderDefaultStyle, "columnHeaderDefaultStyle", w);
            Serializer.SerializeObject(_filterBarDefaultStyle, "filterBarDefaultStyle", w);
            Serializer.SerializeObject(_filterBarHeaderDefaultStyle, "filterBarHeaderDefaultStyle", w);
            Serializer.SerializeObject(columnFooterDefaultStyle, "columnFooterDefaultStyle", w);
            Serializer.SerializeObject(rowHeaderDefaultStyle, "rowHeaderDefaultStyle", w);
            Serializer.SerializeObject(cornerDefaultStyle, "cornerDefaultStyle", w);
            Serializer.SerializeObject(statusBarDefaultStyle, "statusBarSkin", w);
            Serializer.SerializeObject(_cornerFooterDefaultStyle, "cornerFooterDefaultStyle", w);
            // Matches ShouldSerializeDynamicArrayErrorRenderer. The type installed by the Reset
            // methods is not written, so after Deserialize the field keeps whatever value it held
            // before.
            if (this.dynamicArrayErrorRenderer != null && !(this.dynamicArrayErrorRenderer is DynamicArrayCellRenderer))
            {
                Serializer.SerializeObject(this.dynamicArrayErrorRenderer, "DynamicArrayErrorRenderer", w);
            }
            if (this.dynamicArrayRenderer != null && !(this.dynamicArrayRenderer is DynamicArrayCellRenderer))
            {
                Serializer.SerializeObject(this.dynamicArrayRenderer, "DynamicArrayRenderer", w);
            }
            if (this.HeaderHoverStyle != null && !this.HeaderHoverStyle.IsEmpty)
            {
                Serializer.SerializeObject(this.HeaderHoverStyle, "headerHoverStyle", w);
            }
            // Element names follow the backing fields: HeaderSelectedStyle is written as
            // headerActiveStyle, and HeaderContainsSelectedStyle as headerSelectedStyle.
            if (this.HeaderSelectedStyle != null && !this.HeaderSelectedStyle.IsEmpty)
            {
                Serializer.SerializeObject(this.HeaderSelectedStyle, "headerActiveStyle", w);
            }
            if (this.HeaderContainsSelectedStyle != null && !this.HeaderContainsSelectedStyle.IsEmpty)
            {
                Serializer.SerializeObject(this.HeaderContainsSelectedStyle, "headerSelectedStyle", w);
            }

            // Returns true on every path that does not throw.
            return true;
        }

        /// <summary>
        /// Loads the SpreadSkin from the specified XML reader.
        /// </summary>
        [FpDescription("SpreadSkin.LoadFromXML")]
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool serializationMember = true;
            // An empty element leaves the skin unchanged and reports success.
            if (r.IsEmptyElement)
            {
                return true;
            }

            // Reads forward until Read returns false. End elements and whitespace are passed over,
            // and element names not listed below are ignored.
            while (true)
            {
                // After a branch hands the element to Serializer.ExtractNode, serializationMember
                // is false. The next iteration then examines the reader's current node without
                // calling Read again.
                if (serializationMember)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    serializationMember = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Name"))
                        {
                            // This branch leaves serializationMember true, so the reader advances
                            // normally. The field is set directly, bypassing the default-skin
                            // guard and OnChanged.
                            skinName = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("FocusIndicatorRenderer"))
                        {
                            // Most members are written to their fields, so loading them raises no
                            // Changed event and skips the default-skin guard.
                            this.focusRenderer = (IFocusIndicatorRenderer) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IFocusIndicatorRenderer));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("SparklineGroupRenderer"))
                        {
                            this._sparkGroupFocusRenderer = (IFocusIndicatorRenderer) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IFocusIndicatorRenderer));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("InterfaceRenderer"))
                        {
                            this.interfaceRenderer = (IInterfaceRenderer) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IInterfaceRenderer));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("ScrollBarRenderer"))
                        {
                            this.scrollBarRenderer = (IScrollBarRenderer) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IScrollBarRenderer));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("SelectionRenderer"))
                        {
                            this.selectionRenderer = (ISelectionRenderer) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(ISelectionRenderer));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("DefaultStyle"))
                        {
                            defaultStyle = (NamedStyle) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("columnHeaderDefaultStyle"))
                        {
                            columnHeaderDefaultStyle = (NamedStyle) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("filterBarDefaultStyle"))
                        {
                            _filterBarDefaultStyle = (NamedStyle) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("filterBarHeaderDefaultStyle"))
                        {
                            _filterBarHeaderDefaultStyle = (NamedStyle) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("columnFooterDefaultStyle"))
                        {
                            columnFooterDefaultStyle = (NamedStyle) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("rowHeaderDefaultStyle"))
                        {
                            rowHeaderDefaultStyle = (NamedStyle) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("cornerDefaultStyle"))
                        {
                            cornerDefaultStyle = (NamedStyle) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("statusBarSkin"))
                        {
                            // A loaded status bar skin replaces whatever the constructor
                            // installed, including the StatusBarDefaultSkin fallback.
                            this.statusBarDefaultStyle = (StatusBarSkin) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StatusBarSkin));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("cornerFooterDefaultStyle"))
                        {
                            this._cornerFooterDefaultStyle = (NamedStyle) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("DynamicArrayErrorRenderer"))
                        {
                            // The dynamic array renderers and header styles go through their
                            // setters. Each of these elements therefore calls OnChanged, and for
                            // the dynamic renderers only when the reference changes.
                            this.DynamicArrayErrorRenderer = (ISelectionRenderer) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(ISelectionRenderer));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("DynamicArrayRenderer"))
                        {
                            this.DynamicArrayRenderer = (ISelectionRenderer) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(ISelectionRenderer));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("HeaderSelectedStyle") || r.Name.Equals("headerSelectedStyle"))
                        {
                            // Both capitalizations are accepted. HeaderSelectedStyle or
                            // headerSelectedStyle fills HeaderContainsSelectedStyle, and
                            // HeaderActiveStyle or headerActiveStyle fills HeaderSelectedStyle,
                            // mirroring the names Serialize writes.
                            this.HeaderContainsSelectedStyle = (StyleInfo) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StyleInfo));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("HeaderActiveStyle") || r.Name.Equals("headerActiveStyle"))
                        {
                            this.HeaderSelectedStyle = (StyleInfo) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StyleInfo));
                            serializationMember = false;
                        }
                        else if (r.Name.Equals("HeaderHoverStyle") || r.Name.Equals("headerHoverStyle"))
                        {
                            this.HeaderHoverStyle = (StyleInfo) Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StyleInfo));
                            serializationMember = false;
                        }
                        break;

                    case XmlNodeType.SignificantWhitespace:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.EndElement:
                        break;

                    default:
                        break;
                }
            }

            return true;
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of the skin that shares its styles and renderers.
        /// </summary>
        public object Clone()
        {
            // Goes through the copy constructor, so the copy shares every style and renderer
            // object with this skin. CloneWithRenderers produces independent ones.
            SpreadSkin obj = new SpreadSkin(this);

            return obj;
        }

        internal object CloneWithRenderers(bool cloneDynamicRenderers = true)
        {
            // With cloneDynamicRenderers true, this builds a skin with duplicated styles, header
            // styles and status bar skin, plus cloned ICloneable renderers, using the same copying
            // rules as CloneFrom with deref. With false, it returns the sharing Clone.
            if (cloneDynamicRenderers)
            {
                SpreadSkin skin = new SpreadSkin();
                skin.Name = Name;

                skin.interfaceRenderer = (interfaceRenderer != null) && (interfaceRenderer is ICloneable) ? (interfaceRenderer as ICloneable).Clone() as IInterfaceRenderer : interfaceRenderer;
                skin.scrollBarRenderer = (scrollBarRenderer != null && scrollBarRenderer is ICloneable) ? (scrollBarRenderer as ICloneable).Clone() as IScrollBarRenderer : scrollBarRenderer;
                skin.selectionRenderer = (this.selectionRenderer != null) && (this.selectionRenderer is ICloneable) ? (this.selectionRenderer as ICloneable).Clone() as ISelectionRenderer : this.selectionRenderer;
                skin.focusRenderer = (focusRenderer != null) && (focusRenderer is ICloneable) ? (focusRenderer as ICloneable).Clone() as IFocusIndicatorRenderer : focusRenderer;
                skin._sparkGroupFocusRenderer = (_sparkGroupFocusRenderer != null) && (_sparkGroupFocusRenderer is ICloneable) ? (_sparkGroupFocusRenderer as ICloneable).Clone() as IFocusIndicatorRenderer : _sparkGroupFocusRenderer;

                skin.defaultStyle = defaultStyle != null ? defaultStyle.Clone() as NamedStyle : null;
                skin.columnHeaderDefaultStyle = columnHeaderDefaultStyle != null ? columnHeaderDefaultStyle.Clone() as NamedStyle : null;
                skin.columnFooterDefaultStyle = columnFooterDefaultStyle != null ? columnFooterDefaultStyle.Clone() as NamedStyle : null;
                skin.rowHeaderDefaultStyle = rowHeaderDefaultStyle != null ? rowHeaderDefaultStyle.Clone() as NamedStyle : null;
                skin.cornerDefaultStyle = cornerDefaultStyle != null ? cornerDefaultStyle.Clone() as NamedStyle : null;
                skin._cornerFooterDefaultStyle = _cornerFooterDefaultStyle != null ? _cornerFooterDefaultStyle.Clone() as NamedStyle : null;
                skin._filterBarDefaultStyle = _filterBarDefaultStyle != null ? _filterBarDefaultStyle.Clone() as NamedStyle : null;
                skin._filterBarHeaderDefaultStyle = _filterBarHeaderDefaultStyle != null ? _filterBarHeaderDefaultStyle.Clone() as NamedStyle : null;
                skin.statusBarDefaultStyle = (statusBarDefaultStyle != null && statusBarDefaultStyle is ICloneable) ? (statusBarDefaultStyle as ICloneable).Clone() as StatusBarSkin : statusBarDefaultStyle;
                // Renderers of type DynamicArrayCellRenderer are not carried over, leaving the new
                // skin's field null. Assigning through the setter calls OnChanged on the new skin,
                // which has no views or handlers yet.
                if (!(dynamicArrayRenderer is DynamicArrayCellRenderer))
                {
                    skin.DynamicArrayRenderer = (dynamicArrayRenderer != null && (dynamicArrayRenderer is ICloneable)) ? (dynamicArrayRenderer as ICloneable).Clone() as ISelectionRenderer : dynamicArrayRenderer;
                }
                if (!(dynamicArrayErrorRenderer is DynamicArrayCellRenderer))
                {
                    skin.DynamicArrayErrorRenderer = (dynamicArrayErrorRenderer != null && (dynamicArrayErrorRenderer is ICloneable)) ? (dynamicArrayErrorRenderer as ICloneable).Clone() as ISelectionRenderer : dynamicArrayErrorRenderer;
                }

                // The header styles are assigned through their setters on the new skin, each
                // calling OnChanged there.
                skin.HeaderSelectedStyle = HeaderSelectedStyle != null ? HeaderSelectedStyle.Clone() as StyleInfo : null;
                skin.HeaderContainsSelectedStyle = HeaderContainsSelectedStyle != null ? HeaderContainsSelectedStyle.Clone() as StyleInfo : null;
                skin.HeaderHoverStyle = HeaderHoverStyle != null ? HeaderHoverStyle.Clone() as StyleInfo : null;
                return skin;
            }
            else
            {
                return this.Clone();
            }
        }

        /// <summary>
        /// Copies the properties of the specified skin to this instance of SpreadSkin.
        /// </summary>
        public void CopyFrom(SpreadSkin skin)
        {            
            // Copies references, not objects, so this skin ends up sharing the other skin's styles
            // and renderers. Most fields are written directly, without the default-skin guard or
            // events. The two dynamic array renderers and three header styles go through their
            // setters, so one call raises OnChanged at least three times, each time reapplying the
            // skin to every recorded view. A null skin throws NullReferenceException on the first
            // line.
            skinName = skin.Name;
            interfaceRenderer = skin.InterfaceRenderer;
            scrollBarRenderer = skin.scrollBarRenderer;
            selectionRenderer = skin.SelectionRenderer;
            focusRenderer = skin.FocusRenderer;
            this._sparkGroupFocusRenderer = skin.SparklineGroupRenderer;
            defaultStyle = skin.DefaultStyle;
            columnHeaderDefaultStyle = skin.ColumnHeaderDefaultStyle;
            columnFooterDefaultStyle = skin.ColumnFooterDefaultStyle;
            rowHeaderDefaultStyle = skin.RowHeaderDefaultStyle;
            cornerDefaultStyle = skin.CornerDefaultStyle;
            _cornerFooterDefaultStyle = skin.CornerFooterDefaultStyle;
            _filterBarDefaultStyle = skin.FilterBarDefaultStyle;
            _filterBarHeaderDefaultStyle = skin.FilterBarHeaderDefaultStyle;
            // Read from the field rather than the StatusBarSkin property; both return the same
            // value.
            this.statusBarDefaultStyle = skin.statusBarDefaultStyle;
            DynamicArrayRenderer = skin.DynamicArrayRenderer;
            DynamicArrayErrorRenderer = skin.DynamicArrayErrorRenderer;
            HeaderSelectedStyle = skin.HeaderSelectedStyle;
            HeaderHoverStyle = skin.HeaderHoverStyle;
            HeaderContainsSelectedStyle = skin.HeaderContainsSelectedStyle;
        }

        #endregion ICloneable Members

        #region Overrides
        /// <summary>
        /// Indicates whether the object and another object are equal, comparing the styles and renderers by reference.
        /// </summary>
        /// <returns>true if equal; otherwise, false.</returns>
        /// <param name="o">The object to compare with.</param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object o)
        {
            // Compares fourteen members: styles and renderers by reference, and Name by string
            // value. The dynamic array renderers, the sparkline group renderer and the three
            // header styles take no part, so skins that differ only there compare equal. Two
            // sharing copies from Clone compare equal, while a CloneWithRenderers copy with any
            // non-null style does not.
            if (o is SpreadSkin)
            {
                SpreadSkin skin = (SpreadSkin)o;
                if (skin.ColumnHeaderDefaultStyle == ColumnHeaderDefaultStyle &&
                    skin.ColumnFooterDefaultStyle == ColumnFooterDefaultStyle &&
                    skin.CornerDefaultStyle == CornerDefaultStyle &&
                    skin.DefaultStyle == DefaultStyle &&
                    skin.InterfaceRenderer == InterfaceRenderer &&
                    skin.Name == Name &&
                    skin.RowHeaderDefaultStyle == RowHeaderDefaultStyle &&
                    skin.ScrollBarRenderer == ScrollBarRenderer &&
                    skin.SelectionRenderer == SelectionRenderer &&
                    skin.FocusRenderer == this.FocusRenderer &&
                    skin.FilterBarDefaultStyle == this.FilterBarDefaultStyle &&
                    skin.FilterBarHeaderDefaultStyle == this.FilterBarHeaderDefaultStyle &&
                    skin.StatusBarSkin == this.StatusBarSkin &&
                    skin.CornerFooterDefaultStyle == CornerFooterDefaultStyle
                    )
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Keeps the identity hash from object. IsDefaultSpreadSkin depends on it to recognise
            // the default skin instances.
            return base.GetHashCode();
        }

        #endregion

        #region Renderers
        /// <summary>
        /// Gets the renderer for the Default Style property.
        /// </summary>
        [Browsable(false)]
        public virtual IRenderer Renderer
        {
            get
            {
                // Each of these getters forwards to the Renderer of the matching style and returns
                // null when that style is null. The filter bar styles have no getter of this kind.
                if (defaultStyle != null)
                    return defaultStyle.Renderer;

                return null;
            }
        }

        /// <summary>
        /// Gets the renderer for the Column Header Default property.
        /// </summary>
        [Browsable(false)]
        public virtual IRenderer ColumnHeaderRenderer
        {
            get
            {
                if (this.columnHeaderDefaultStyle != null)
                    return columnHeaderDefaultStyle.Renderer;

                return null;
            }
        }

        /// <summary>
        /// Gets the renderer for the Row Header Default property.
        /// </summary>
        [Browsable(false)]
        public virtual IRenderer RowHeaderRenderer
        {
            get
            {
                if (this.rowHeaderDefaultStyle != null)
                    return rowHeaderDefaultStyle.Renderer;

                return null;
            }
        }

        /// <summary>
        /// Gets the renderer for the Corner Default property.
        /// </summary>
        [Browsable(false)]
        public virtual IRenderer CornerRenderer
        {
            get
            {
                if (this.cornerDefaultStyle != null)
                    return cornerDefaultStyle.Renderer;

                return null;
            }
        }

        /// <summary>
        /// Gets the renderer for the Column Footer property.
        /// </summary>
        [Browsable(false)]
        public virtual IRenderer ColumnFooterRenderer
        {
            get
            {
                if (columnFooterDefaultStyle != null)
                    return columnFooterDefaultStyle.Renderer;

                return null;
            }
        }

        /// <summary>
        /// Gets the renderer for the Corner Footer property.
        /// </summary>
        [Browsable(false)]
        public virtual IRenderer FooterCornerRenderer
        {
            get
            {
                if (_cornerFooterDefaultStyle != null)
                    return _cornerFooterDefaultStyle.Renderer;

                return null;
            }
        }
        #endregion

        #region Colors

        /// <summary>
        /// Gets the BackColor of the Default Style property.
        /// </summary>
        public virtual Color GetBackColor()
        {
            // Each colour getter returns the matching style's colour, or Color.Empty when that
            // style is null, so callers can test IsEmpty to fall back to a colour of their own.
            if (defaultStyle != null)
                return defaultStyle.BackColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the ForeColor of the Default Style property.
        /// </summary>
        public virtual Color GetForeColor()
        {
            if (defaultStyle != null)
                return defaultStyle.ForeColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the BackColor of the Column Header Default property.
        /// </summary>
        public virtual Color GetHeaderBackColor()
        {
            if (columnHeaderDefaultStyle != null)
                return columnHeaderDefaultStyle.BackColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the ForeColor of the Column Header Default property.
        /// </summary>
        public virtual Color GetHeaderForeColor()
        {
            if (columnHeaderDefaultStyle != null)
                return columnHeaderDefaultStyle.ForeColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the ForeColor of the Corner Default property.
        /// </summary>
        internal virtual Color GetCornerForeColor()
        {
            // The corner, footer corner and column footer colour getters are internal but virtual,
            // so derived skins inside the assembly can supply other colours.
            if (cornerDefaultStyle != null)
                return cornerDefaultStyle.ForeColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the BackColor of the Corner Default property.
        /// </summary>
        internal virtual Color GetCornerBackColor()
        {
            if (cornerDefaultStyle != null)
                return cornerDefaultStyle.BackColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the ForeColor of the Corner Footer Default property.
        /// </summary>
        internal virtual Color GetFooterCornerForeColor()
        {
            if (_cornerFooterDefaultStyle != null)
                return _cornerFooterDefaultStyle.ForeColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the BackColor of the Corner Footer Default property.
        /// </summary>
        internal virtual Color GetFooterCornerBackColor()
        {
            if (_cornerFooterDefaultStyle != null)
                return _cornerFooterDefaultStyle.BackColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the ForeColor of the Column Footer property.
        /// </summary>
        internal virtual Color GetColumnFooterForeColor()
        {
            if (columnFooterDefaultStyle != null)
                return columnFooterDefaultStyle.ForeColor;

            return Color.Empty;
        }

        /// <summary>
        /// Gets the BackColor of the Column Footer property.
        /// </summary>
        internal virtual Color GetColumnFooterBackColor()
        {
            if (columnFooterDefaultStyle != null)
                return columnFooterDefaultStyle.BackColor;

            return Color.Empty;
        }
        #endregion

        #region SpreadMetrics Equivalents

        internal virtual int ScaleScrollBarHeight(int value, float scale, bool option = false)
        {
            // The base skin returns the value unchanged and ignores scale and option. The method
            // is virtual so a derived skin can adjust scroll bar sizes.
            return value;
        }

        internal virtual int ScaleScrollBarWidth(int value, float scale)
        {
            return value;
        }

        /// <summary>
        /// Gets the default row height in the ColumnHeader area.
        /// </summary>
        [Browsable(false)]
        public virtual int DefaultColumnHeaderRowHeight
        {
            get
            {
                // Fixed defaults: 20 for column header rows, 20 for column footer rows and 35 for
                // the row header column. Derived skins can override each of them.
                return 20;
            }
        }

        /// <summary>
        /// Gets the default row height in the ColumnFooter area.
        /// </summary>
        [Browsable(false)]
        public virtual int DefaultColumnFooterRowHeight
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// Gets the default RowHeader column width.
        /// </summary>
        [Browsable(false)]
        public virtual int DefaultRowHeaderColumnWidth
        {
            get
            {
                return 35;
            }
        }

        #region UsedByApply

        internal virtual int GetHorizontalScrollBarHeight(float scale)
        {
            // Takes the system scroll bar height and ignores scale, so the result is the same for
            // every scale argument. The vertical width below works the same way.
            return SystemInformation.HorizontalScrollBarHeight;
        }

        internal virtual int GetVerticalScrollBarWidth(float scale)
        {
            return SystemInformation.VerticalScrollBarWidth;
        }

        internal virtual int GutterWidth
        {
            get
            {
                // Fixed base metrics: a gutter of 6, no corner mark with a null brush, resize
                // zones of 3 in each direction, 6 extra tab strip width and a button border of 2.
                return 6;
            }
        }

        internal virtual int CornerMarkSize
        {
            get
            {
                return 0;
            }
        }

        internal virtual int ResizeHeight
        {
            get
            {
                return 3;
            }
        }

        internal virtual int ResizeWidth
        {
            get
            {
                return 3;
            }
        }

        internal virtual Brush CornerMarkBrush
        {
            get
            {
                return null;
            }
        }

        internal virtual int TabStripExtraWidth
        {
            get
            {
                return 6;
            }
        }

        internal virtual int ButtonBorderSize
        {
            get
            {
                return 2;
            }
        }

        internal virtual int ScaleButtonWidth(int num)
        {
            // Returns the width unchanged; a derived skin can override this to scale tab strip
            // buttons.
            return num;
        }

        internal virtual TabButtonHitArea[] GetTabStripButtons()
        {
            // Builds a new four-element array on every call, in the order Home, Previous, Next,
            // End. Callers can change it without affecting later calls.
            TabButtonHitArea[] tabButtons = new TabButtonHitArea[4];
            tabButtons[0] = new TabButtonHitArea(TabStripButton.Home);
            tabButtons[1] = new TabButtonHitArea(TabStripButton.Previous);
            tabButtons[2] = new TabButtonHitArea(TabStripButton.Next);
            tabButtons[3] = new TabButtonHitArea(TabStripButton.End);
            return tabButtons;
        }

        internal virtual TabButtonHitArea GetLeadingEllipsisButton()
        {
            // The base skin has no ellipsis buttons and returns null for both the leading and the
            // trailing one.
            return null;
        }

        internal virtual TabButtonHitArea GetTrailingEllipsisButton()
        {
            return null;
        }
        #endregion

        internal virtual ToolStripRenderer MenuRenderer
        {
            get
            {
                // The first read creates a MenuItemRenderer and stores it in the static field, so
                // every skin returns that same renderer afterwards.
                return SpreadSkin.menuRenderer ?? (SpreadSkin.menuRenderer = new MenuItemRenderer());
            }
        }
        /// <summary>
        /// Gets the renderer for the context menu.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ToolStripRenderer ContextMenuRenderer
        {
            get
            {
                // Same lazy, shared pattern with an ImageRenderHelper. The property is public and
                // virtual, so a derived skin can return a different renderer.
                return SpreadSkin.contextMenuRenderer ?? (SpreadSkin.contextMenuRenderer = new ImageRenderHelper());
            }
        }
        #endregion
    }
}
