/*
 * Holds the renderers and named styles that give a spreadsheet control its look, and pushes them
 * onto views and sheets. ApplyToView wires the renderers into a SpreadView, styles its sheets
 * through Apply(SheetView), and records the view as a weak reference in m_targets. A later
 * property change calls OnChanged, which reapplies the skin to every live recorded view and then
 * raises Changed. Apply(SheetView) adds the skin's styles to the sheet's NamedStyles and makes the
 * sheet's own default styles inherit from them by name. Serialize and Deserialize map the fields
 * to XML elements, and Save and Load route them through Serializer.
 */
using System;

using System.Collections;

using System.ComponentModel;

using System.ComponentModel.Design.Serialization;

using System.Drawing;

using System.IO;

using System.Threading;

using System.Xml;

using System.Windows.Forms;



namespace FarPoint.Win.Spread

{

	/// <summary>
	/// Designer and type conversion go through SpreadSkinConverter and the CodeDom serializer named
	/// here. ISerializeSupport covers the XML path. ICloneable's Clone makes a shallow copy that
	/// shares renderers and styles with the source.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SpreadSkinConverter))]
	[DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class SpreadSkin : ISerializeSupport, System.ICloneable
	{
		#region Constructors and Destructor

		/// <summary>
		/// Leaves every renderer and style null, the name empty and the status bar skin null.
		/// CloneSkin starts from this and fills the fields afterwards. Unlike the long constructor,
		/// no default status bar skin is substituted.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadSkin()
		{
		}

		/// <summary>
		/// Copies by reference, so renderers and styles are shared with source, and editing a style
		/// object through one skin is seen through the other. A null source leaves the new skin as
		/// empty as the parameterless constructor does.
		/// </summary>
		public SpreadSkin(SpreadSkin source)
		{
            this.CopyFrom(source, false);
        }

	    /// <summary>
	    /// forVolatile selects the deep branch of CopyFrom, which clones renderers and styles where
	    /// they allow it, so the new skin can be changed without touching source.
	    /// </summary>
	    internal SpreadSkin(SpreadSkin source, bool forVolatile)
	    {
            this.CopyFrom(source, forVolatile);
	    }

		/// <summary>
		/// Starts from a shared copy of the spread's current skin when there is one, then replaces
		/// the name. With a null spread, or a spread without a skin, only the name is set.
		/// </summary>
		public SpreadSkin(string name, RalraNo spread)
		{
			if (spread != null && spread.Skin != null)
			{
                this.CopyFrom(spread.Skin, false);
            }
			// Set after the copy so it overrides the name taken from the source skin.
			this.m_name = name;
		}

		/// <summary>
		/// This shorter overload passes null for the column footer style.
		/// </summary>
		public SpreadSkin(string name, IInterfaceRenderer interfaceRenderer, IScrollBarRenderer scrollBarRenderer, IFocusIndicatorRenderer focusIndicatorRenderer, ISelectionRenderer selectionRenderer,NamedStyle defaultStyle, NamedStyle columnHeaderDefaultStyle, NamedStyle rowHeaderDefaultStyle, NamedStyle cornerDefaultStyle)
			: this(name, interfaceRenderer, scrollBarRenderer, focusIndicatorRenderer, selectionRenderer, defaultStyle, columnHeaderDefaultStyle, null, rowHeaderDefaultStyle, cornerDefaultStyle)
		{
		}

		/// <summary>
		/// Passes the corner style for both the corner slot and the footer corner slot, and null
		/// for both filter bar styles.
		/// </summary>
		public SpreadSkin(string name, IInterfaceRenderer interfaceRenderer, IScrollBarRenderer scrollBarRenderer, IFocusIndicatorRenderer focusIndicatorRenderer, ISelectionRenderer selectionRenderer,NamedStyle defaultStyle, NamedStyle columnHeaderDefaultStyle, NamedStyle columnFooterDefaultStyle, NamedStyle rowHeaderDefaultStyle, NamedStyle cornerDefaultStyle)
			: this(name, interfaceRenderer, scrollBarRenderer, focusIndicatorRenderer, selectionRenderer, defaultStyle, columnHeaderDefaultStyle, columnFooterDefaultStyle, rowHeaderDefaultStyle, cornerDefaultStyle, cornerDefaultStyle, null, null)
		{
		}

		/// <summary>
		/// As in the overload above, cornerDefaultStyle also fills the footer corner slot.
		/// </summary>
		public SpreadSkin(string name, IInterfaceRenderer interfaceRenderer, IScrollBarRenderer scrollBarRenderer, IFocusIndicatorRenderer focusIndicatorRenderer, ISelectionRenderer selectionRenderer, NamedStyle defaultStyle, NamedStyle columnHeaderDefaultStyle, NamedStyle columnFooterDefaultStyle, NamedStyle rowHeaderDefaultStyle, NamedStyle cornerDefaultStyle, NamedStyle filterBarDefaultStyle, NamedStyle filterBarHeaderDefaultStyle)
			: this(name, interfaceRenderer, scrollBarRenderer, focusIndicatorRenderer, selectionRenderer, defaultStyle, columnHeaderDefaultStyle, columnFooterDefaultStyle, rowHeaderDefaultStyle, cornerDefaultStyle, cornerDefaultStyle, filterBarDefaultStyle, filterBarHeaderDefaultStyle)
		{
		}

		/// <summary>
		/// Forwards a null status bar skin, which the final constructor replaces with the default
		/// one.
		/// </summary>
		public SpreadSkin(string name, IInterfaceRenderer interfaceRenderer, IScrollBarRenderer scrollBarRenderer, IFocusIndicatorRenderer focusIndicatorRenderer, ISelectionRenderer selectionRenderer,NamedStyle defaultStyle, NamedStyle columnHeaderDefaultStyle, NamedStyle columnFooterDefaultStyle, NamedStyle rowHeaderDefaultStyle, NamedStyle cornerDefaultStyle, NamedStyle cornerFooterDefaultStyle, NamedStyle filterBarDefaultStyle, NamedStyle filterBarHeaderDefaultStyle)
			: this(name, interfaceRenderer, scrollBarRenderer, focusIndicatorRenderer, selectionRenderer, defaultStyle, columnHeaderDefaultStyle, columnFooterDefaultStyle, rowHeaderDefaultStyle, cornerDefaultStyle, cornerFooterDefaultStyle, filterBarDefaultStyle, filterBarHeaderDefaultStyle, null)
		{
		}

		/// <summary>
		/// Stores every argument as given, with no cloning, so callers keep sharing the passed
		/// renderer and style objects; only the status bar skin has a fallback.
		/// </summary>
		public SpreadSkin(string name, IInterfaceRenderer interfaceRenderer, IScrollBarRenderer scrollBarRenderer, IFocusIndicatorRenderer focusIndicatorRenderer, ISelectionRenderer selectionRenderer,NamedStyle defaultStyle, NamedStyle columnHeaderDefaultStyle, NamedStyle columnFooterDefaultStyle, NamedStyle rowHeaderDefaultStyle, NamedStyle cornerDefaultStyle, NamedStyle cornerFooterDefaultStyle, NamedStyle filterBarDefaultStyle, NamedStyle filterBarHeaderDefaultStyle, StatusBarSkin statusBarSkin)
		{
			this.m_name = name;
			this.m_interfaceRenderer = interfaceRenderer;
			this.m_scrollBarRenderer = scrollBarRenderer;
			this.m_focusIndicatorRenderer = focusIndicatorRenderer;
			this.m_selectionRenderer = selectionRenderer;
			this.m_defaultStyle = defaultStyle;
			this.m_columnHeaderDefaultStyle = columnHeaderDefaultStyle;
			this.m_columnFooterDefaultStyle= columnFooterDefaultStyle;
			this.m_rowHeaderDefaultStyle = rowHeaderDefaultStyle;
			this.m_cornerDefaultStyle = cornerDefaultStyle;
			this.m_cornerFooterDefaultStyle = cornerFooterDefaultStyle;
            this.m_filterBarDefaultStyle = filterBarDefaultStyle;
            this.m_filterBarHeaderDefaultStyle = filterBarHeaderDefaultStyle;
            // A null statusBarSkin becomes StatusBarDefaultSkin.DefaultStatusBarSkin, so a skin
            // built through this constructor chain starts with a status bar skin. The
            // StatusBarSkin setter can still store null later.
            if (statusBarSkin != null)
            {
                this.m_statusBarSkin = statusBarSkin;
            }
            else
            {
                this.m_statusBarSkin = StatusBarDefaultSkin.DefaultStatusBarSkin;
            }
		}

		/// <summary>
		/// With deepCopy false, every field is taken by reference from source. With it true, each
		/// renderer is cloned when it implements ICloneable (the scroll bar renderer through its
		/// own Clone), and each style through Clone; null stays null. A null source changes
		/// nothing.
		/// </summary>
		private void CopyFrom(SpreadSkin source, bool deepCopy = false)
		{
			if (source == null)
				return;

			if (deepCopy)
			{
				// Name goes through its property setter, which throws when this skin is one of
				// DefaultSpreadSkins.Skins and otherwise calls OnChanged. During construction
				// m_targets is still empty, so no view is reapplied.
				this.Name = source.Name;
				// A renderer that does not implement ICloneable is shared, not copied, so the deep
				// copy is only as deep as each renderer allows.
				m_interfaceRenderer = source.m_interfaceRenderer != null && source.m_interfaceRenderer is ICloneable ? ((ICloneable)source.m_interfaceRenderer).Clone() as IInterfaceRenderer : source.m_interfaceRenderer;
				m_scrollBarRenderer = source.m_scrollBarRenderer != null ? source.m_scrollBarRenderer.Clone() as IScrollBarRenderer : source.m_scrollBarRenderer;
				m_selectionRenderer = source.m_selectionRenderer != null && source.m_selectionRenderer is ICloneable ? ((ICloneable)source.m_selectionRenderer).Clone() as ISelectionRenderer : source.m_selectionRenderer;
				m_focusIndicatorRenderer = source.m_focusIndicatorRenderer != null && source.m_focusIndicatorRenderer is ICloneable ? ((ICloneable)source.m_focusIndicatorRenderer).Clone() as IFocusIndicatorRenderer : source.m_focusIndicatorRenderer;
				m_sparkRenderer = source.m_sparkRenderer != null && source.m_sparkRenderer is ICloneable ? ((ICloneable)source.m_sparkRenderer).Clone() as IFocusIndicatorRenderer : source.m_sparkRenderer;
				m_defaultStyle = source.m_defaultStyle != null ? source.m_defaultStyle.Clone() as NamedStyle : null;
				m_columnHeaderDefaultStyle = source.m_columnHeaderDefaultStyle != null ? source.m_columnHeaderDefaultStyle.Clone() as NamedStyle : null;
				m_columnFooterDefaultStyle = source.m_columnFooterDefaultStyle != null ? source.m_columnFooterDefaultStyle.Clone() as NamedStyle : null;
				m_rowHeaderDefaultStyle = source.m_rowHeaderDefaultStyle != null ? source.m_rowHeaderDefaultStyle.Clone() as NamedStyle : null;
				m_cornerDefaultStyle = source.m_cornerDefaultStyle != null ? source.m_cornerDefaultStyle.Clone() as NamedStyle : null;
				m_cornerFooterDefaultStyle = source.m_cornerFooterDefaultStyle != null ? source.m_cornerFooterDefaultStyle.Clone() as NamedStyle : null;
				m_filterBarDefaultStyle = source.m_filterBarDefaultStyle != null ? source.m_filterBarDefaultStyle.Clone() as NamedStyle : null;
				m_filterBarHeaderDefaultStyle = source.m_filterBarHeaderDefaultStyle != null ? source.m_filterBarHeaderDefaultStyle.Clone() as NamedStyle : null;
				m_statusBarSkin = source.m_statusBarSkin != null && source.m_statusBarSkin is ICloneable ? ((ICloneable)source.m_statusBarSkin).Clone() as StatusBarSkin : source.m_statusBarSkin;
				// A DashedSelectionRenderer is not copied at all; the field keeps what it held
				// before, which is null when called from a constructor. This matches
				// ShouldSerializeDynamicArrayRenderer, which treats the dashed renderer as the
				// default value.
				if (!(source.m_dynamicArrayErrorRenderer is DashedSelectionRenderer))
				{
					m_dynamicArrayErrorRenderer = source.m_dynamicArrayErrorRenderer != null && source.m_dynamicArrayErrorRenderer is ICloneable ? ((ICloneable)source.m_dynamicArrayErrorRenderer).Clone() as ISelectionRenderer : source.m_dynamicArrayErrorRenderer;
				}
				if (!(source.m_dynamicArrayRenderer is DashedSelectionRenderer))
				{
					m_dynamicArrayRenderer = source.m_dynamicArrayRenderer != null && source.m_dynamicArrayRenderer is ICloneable ? ((ICloneable)source.m_dynamicArrayRenderer).Clone() as ISelectionRenderer : source.m_dynamicArrayRenderer;
				}
				// The three header state styles are assigned through their properties, so each one
				// calls OnChanged once.
				HeaderContainsSelectedStyle = source.HeaderContainsSelectedStyle != null ? source.HeaderContainsSelectedStyle.Clone() as StyleInfo : null;
				HeaderHoverStyle = source.HeaderHoverStyle != null ? source.HeaderHoverStyle.Clone() as StyleInfo : null;
				HeaderSelectedStyle = source.HeaderSelectedStyle != null ? source.HeaderSelectedStyle.Clone() as StyleInfo : null;
				// Returning here keeps the shallow assignments below from overwriting the clones.
				return;
			}

			// In the shallow branch every field, the name included, points at the same object as
			// in source. The header styles go through their setters and raise Changed; the other
			// fields are written directly.
			m_columnHeaderDefaultStyle = source.m_columnHeaderDefaultStyle;
			m_columnFooterDefaultStyle = source.m_columnFooterDefaultStyle;
			m_cornerDefaultStyle = source.m_cornerDefaultStyle;
			m_cornerFooterDefaultStyle = source.m_cornerFooterDefaultStyle;
			m_defaultStyle = source.m_defaultStyle;
			m_interfaceRenderer = source.m_interfaceRenderer;
			m_scrollBarRenderer = source.m_scrollBarRenderer;
			m_focusIndicatorRenderer = source.m_focusIndicatorRenderer;
			m_sparkRenderer = source.m_sparkRenderer;
			m_name = source.m_name;
			m_rowHeaderDefaultStyle = source.m_rowHeaderDefaultStyle;
			m_selectionRenderer = source.m_selectionRenderer;
			m_filterBarDefaultStyle = source.m_filterBarDefaultStyle;
			m_filterBarHeaderDefaultStyle = source.m_filterBarHeaderDefaultStyle;
			m_statusBarSkin = source.m_statusBarSkin;
			m_dynamicArrayErrorRenderer = source.m_dynamicArrayErrorRenderer;
			m_dynamicArrayRenderer = source.m_dynamicArrayRenderer;
			HeaderContainsSelectedStyle = source.HeaderContainsSelectedStyle;
			HeaderHoverStyle = source.HeaderHoverStyle;
			HeaderSelectedStyle = source.HeaderSelectedStyle;
		}

		#endregion



		#region Fields
		#region private

		/// <summary>
		/// Apply(SheetView) links a sheet to the style slots below. Each non-null slot is added to
		/// the sheet's NamedStyles and is named as parent by the matching sheet-level default
		/// style.
		/// </summary>
		private NamedStyle m_defaultStyle = null;

		private NamedStyle m_columnHeaderDefaultStyle = null;

		private NamedStyle m_filterBarDefaultStyle = null;

		/// <summary>
		/// Header state styles are StyleInfo, not NamedStyle, and Apply(SheetView) does not pass
		/// them to sheets. Serialize writes them only when they are not empty.
		/// </summary>
		private StyleInfo m_headerSelectedStyle = null;

		private StyleInfo m_headerHoverStyle = null;

		private StyleInfo m_headerContainsSelectedStyle = null;

		private NamedStyle m_columnFooterDefaultStyle = null;
		private NamedStyle m_filterBarHeaderDefaultStyle = null;

		private NamedStyle m_cornerDefaultStyle = null;

		private NamedStyle m_cornerFooterDefaultStyle = null;

		private NamedStyle m_rowHeaderDefaultStyle = null;

		private IInterfaceRenderer m_interfaceRenderer = null;

		private IScrollBarRenderer m_scrollBarRenderer = null;

		private ISelectionRenderer m_selectionRenderer = null;

		private IFocusIndicatorRenderer m_focusIndicatorRenderer = null;

		/// <summary>
		/// Used for sparkline groups; it is typed as a focus indicator renderer and is serialized
		/// only when non-null.
		/// </summary>
		private IFocusIndicatorRenderer m_sparkRenderer = null;

		/// <summary>
		/// Dynamic array renderers have a dashed default: Reset installs a DashedSelectionRenderer,
		/// and ShouldSerialize treats that type as the default value. Copies, clones and Serialize
		/// all skip dashed instances.
		/// </summary>
		private ISelectionRenderer m_dynamicArrayRenderer = null;

		private ISelectionRenderer m_dynamicArrayErrorRenderer = null;

		private const int m_version = 0;

		/// <summary>
		/// Empty by default, which makes Serialize leave out the Name element.
		/// </summary>
		private string m_name = string.Empty;
        /// <summary>
        /// Not initialized here; only the long constructor substitutes a default when none is
        /// given.
        /// </summary>
        private StatusBarSkin m_statusBarSkin;
        /// <summary>
        /// Static and created on first use by ContextMenuRenderer and DefaultToolStripRenderer, so
        /// one instance of each is shared by all skins.
        /// </summary>
        private static ToolStripRenderer defaultContextMenuRenderer;
        private static ToolStripRenderer dotNetToolStripRenderer;

		/// <summary>
		/// Holds WeakReference entries to the SpreadView objects this skin was applied to.
		/// OnChanged reapplies the skin to each live entry and prunes dead ones, so views are
		/// updated without the skin keeping them alive. Guarded by m_syncRoot.
		/// </summary>
		private ArrayList m_targets = new ArrayList();
		private object m_syncRoot = new object();

		#endregion
		/// <summary>
		/// True while ApplyToView or Apply(SheetView) runs. Apply(SheetView) keeps the earlier
		/// value, so a nested call does not clear a flag its caller set.
		/// </summary>
		internal bool applying = false;
		#endregion
		#region Events

		/// <summary>
		/// Backing delegate for Changed; the accessors write it only through
		/// Interlocked.CompareExchange.
		/// </summary>
		private EventHandler m_onChanged;

		/// <summary>
		/// Occurs when the object is changed.
		/// </summary>
		public event EventHandler Changed
		{
			add
			{
				// Subscribes without a lock. It reads the current delegate, builds the combined
				// one, and publishes it only if m_onChanged still holds what was read. If another
				// thread replaced it in between, CompareExchange returns the newer value and the
				// loop retries with it.
				EventHandler handler = m_onChanged;
				EventHandler newHandler;

				do
				{
					newHandler = handler;
					EventHandler newValue = (EventHandler)Delegate.Combine(newHandler, value);
					handler = Interlocked.CompareExchange(ref m_onChanged, newValue, newHandler);
				}
				while (handler != newHandler);
			}

			remove
			{
				// Uses the same retry loop as add, with Delegate.Remove. Removing a handler that
				// is not subscribed leaves the list as it was, and the loop exits after one pass.
				EventHandler handler = m_onChanged;
				EventHandler newHandler;

				do
				{
					newHandler = handler;
					EventHandler newValue = (EventHandler)Delegate.Remove(newHandler, value);
					handler = Interlocked.CompareExchange(ref m_onChanged, newValue, newHandler);
				}
				while(handler != newHandler);
			}
		}

		/// <summary>
		/// Raises the Changed event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnChanged(EventArgs e)
		{
			// Views are reapplied while m_syncRoot is held. ApplyToView locks the same object
			// again, which Monitor allows on the same thread. When the view's current skin is this
			// one, ApplyToView removes the entry through RemoveView and appends a new one. Walking
			// backwards means that removal and append never skip an entry not yet visited.
			lock(m_syncRoot)
			{
				ArrayList deadTargets = new ArrayList();
				// Dead references are collected first and removed after the loop, so they do not
				// disturb the index walk.
				for (int i = m_targets.Count - 1; i >= 0; i--)
				{
					WeakReference reference = m_targets[i] as WeakReference;
					if (reference != null)
					{
						if (!reference.IsAlive || reference.Target == null)
							deadTargets.Add(reference);
						else
							ApplyToView((SpreadView)reference.Target);
					}
				}
				foreach (object reference in deadTargets)
				{
					m_targets.Remove(reference);
				}
			}

			// Changed is raised after the lock is released, once every live view has been
			// reapplied.
			if (m_onChanged != null)
			{
				m_onChanged(this, e);
			}
		}

		#endregion
		#region Interface
		[FpDescription("SpreadSkin.StatusBar")]
		[DefaultValue(null)]
		[TypeConverter(typeof(StatusBarSkinConverter))]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public StatusBarSkin StatusBarSkin
		{
			get { return m_statusBarSkin; } 
			// Raises Changed only when a different reference is stored. Unlike most setters here,
			// it accepts null and allows changes on the built-in default skins.
			set { 
				if (m_statusBarSkin != value) { 
					m_statusBarSkin = value; OnChanged(EventArgs.Empty); 
				} 
			}
		}

		[FpDescription("SpreadSkin.FilterBarDefaultStyle")]
		[TypeConverter(typeof(NamedStyleConverter2))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public NamedStyle FilterBarDefaultStyle
		{
			get { return m_filterBarDefaultStyle; }
			set 
			{ 
				// Built-in skins listed in DefaultSpreadSkins.Skins are read-only, and the throw
				// happens before the field or any view changes. Otherwise Changed is raised even
				// when the same value is assigned again, which reapplies the skin to every
				// recorded view.
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_filterBarDefaultStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

		[FpDescription("SpreadSkin.FilterBarHeaderDefaultStyle")]
		[TypeConverter(typeof(NamedStyleConverter2))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public NamedStyle FilterBarHeaderDefaultStyle
		{
			get { return m_filterBarHeaderDefaultStyle; }
			set 
			{ 
				// Follows the same read-only rule and the same unconditional OnChanged as
				// FilterBarDefaultStyle.
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_filterBarHeaderDefaultStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

		/// <summary>
		/// Exposes the applying flag to derived classes. The setter writes it directly, without the
		/// save-and-restore that Apply(SheetView) performs.
		/// </summary>
		protected bool Applying
		{
			get { return this.applying; }
			set { applying = value; }
		}
        /// <summary>
        /// Gets or sets the HeaderSelectedStyle property which contains the style information for the column and row headers when they're selected and inside of the current selection.
        /// </summary>
		[FpDescription("SpreadSkin.HeaderSelectedStyle")]
		[TypeConverter(typeof(StyleInfoConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public StyleInfo HeaderSelectedStyle
		{
			get { return m_headerSelectedStyle; }

			// There is no default-skin check here, so header state styles can be replaced on a
			// built-in skin. Every assignment, equal or not, calls OnChanged.
			set 
			{ 
				m_headerSelectedStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

        /// <summary>
        /// Gets or sets the HeaderHoverStyle property which contains the style information used to render the column or row header when the mouse pointer moves over it.
        /// </summary>
		[FpDescription("SpreadSkin.HeaderHoverStyle")]
		[TypeConverter(typeof(StyleInfoConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public StyleInfo HeaderHoverStyle
		{
			get { return m_headerHoverStyle; }

			set 
			{
				m_headerHoverStyle = value;
				OnChanged(EventArgs.Empty);
			}
		}

        /// <summary>
        ///  Gets or sets the HeaderContainsSelectedStyle property which contains the style information for the column and row headers when they're may contain a selection.
        /// </summary>
		[FpDescription("SpreadSkin.HeaderContainsSelectedStyle")]
		[TypeConverter(typeof(StyleInfoConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public StyleInfo HeaderContainsSelectedStyle
		{
			get { return m_headerContainsSelectedStyle; }

			set 
			{
				m_headerContainsSelectedStyle = value;
				OnChanged(EventArgs.Empty);
			}
		}

        /// <summary>
        /// Gets or sets the ColumnHeaderDefaultStyle property.
        /// </summary>
		[FpDescription("SpreadSkin.ColumnHeaderDefaultStyle")]
		[TypeConverter(typeof(NamedStyleConverter2))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public NamedStyle ColumnHeaderDefaultStyle
		{
			get { return m_columnHeaderDefaultStyle; }
			set 
			{ 
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_columnHeaderDefaultStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

        /// <summary>
        /// Gets or sets the ColumnFooterDefaultStyle property which contains the style information applied to the column footers by default.
        /// </summary>
		[FpDescription("SpreadSkin.ColumnFooterDefaultStyle")]
		[TypeConverter(typeof(NamedStyleConverter2))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public NamedStyle ColumnFooterDefaultStyle
		{
			get { return m_columnFooterDefaultStyle; }
			set 
			{ 
				// Unlike the other default-style setters, this one does not check
				// IsDefaultSpreadSkin, so the column footer style can be changed on a built-in
				// skin.
				m_columnFooterDefaultStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

        /// <summary>
        /// Gets or sets the RowHeaderDefaultStyle property which contains the style information applied to the row headers by default.
        /// </summary>
		[FpDescription("SpreadSkin.RowHeaderDefaultStyle")]
		[TypeConverter(typeof(NamedStyleConverter2))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public NamedStyle RowHeaderDefaultStyle
		{
			get { return m_rowHeaderDefaultStyle; }
			set 
			{ 
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_rowHeaderDefaultStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

        /// <summary>
        /// Gets or sets the CornerDefaultStyle property which contains the style information applied to the upper-left corner of the sheet by default.
        /// </summary>
		[FpDescription("SpreadSkin.CornerDefaultStyle")]
		[TypeConverter(typeof(NamedStyleConverter2))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public NamedStyle CornerDefaultStyle
		{
			get { return m_cornerDefaultStyle; }
			set 
			{ 
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_cornerDefaultStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

        /// <summary>
        /// Gets or sets the CornerFooterDefaultStyle property which contains the style information applied to the lower-left corner of the sheet by default.
        /// </summary>
		[FpDescription("SpreadSkin.CornerFooterDefaultStyle")]
		[TypeConverter(typeof(NamedStyleConverter2))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public NamedStyle CornerFooterDefaultStyle
		{
			get { return m_cornerFooterDefaultStyle; }
			set 
			{ 
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_cornerFooterDefaultStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}
        /// <summary>
        /// Gets or sets the DefaultStyle property which contains the style information applied to the sheet by default).
        /// </summary>
		[FpDescription("SpreadSkin.DefaultStyle")]
		[TypeConverter(typeof(NamedStyleConverter2))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public NamedStyle DefaultStyle
		{
			get { return m_defaultStyle; }
			set 
			{ 
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_defaultStyle = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

        /// <summary>
        /// Gets or sets the FocusRenderer property which specifies the type of rendering used to render the focus rectangle on the spreadsheet.
        /// </summary>
		[FpDescription("SpreadSkin.FocusRenderer")]
		[TypeConverter(typeof(FocusRendererConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public IFocusIndicatorRenderer FocusRenderer
		{
			get { return m_focusIndicatorRenderer; }
			// Only stored here. ApplyToView copies it to the view's FocusRenderer on the next
			// application, and OnChanged triggers that for every live recorded view.
			set 
			{
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_focusIndicatorRenderer = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

        /// <summary>
        /// Gets or sets the InterfaceRenderer property. 
        /// </summary>
		[FpDescription("SpreadSkin.InterfaceRenderer")]
		[TypeConverter(typeof(InterfaceRendererConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public IInterfaceRenderer InterfaceRenderer
		{
			get { return m_interfaceRenderer; }
			set 
			{ 
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_interfaceRenderer = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

        /// <summary>
        /// Gets or sets the SelectionRenderer property which specifies the type of rendering used to render the selection on the spreadsheet.
        /// </summary>
		[FpDescription("SpreadSkin.SelectionRenderer")]
		[TypeConverter(typeof(GradientSelectionRendererConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public ISelectionRenderer SelectionRenderer
		{
			get { return m_selectionRenderer; }
			set 
			{
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_selectionRenderer = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

		/// <summary>
		/// These internal hooks return null in the base skin; derived skins can override them to
		/// supply a header painter or focus indicator.
		/// </summary>
		internal virtual ICellPainter HeaderRendererOverride
		{
			get { return null; }
		}

		internal virtual DashedFocusIndicatorRenderer RowHeaderRendererOverride
		{
			get
			{
				return null;
			}
		}
		internal virtual IFocusIndicatorRenderer FocusIndicatorOverride
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Has no DefaultValue attribute. The designer relies instead on
		/// ShouldSerializeDynamicArrayRenderer and ResetDynamicArrayRenderer, which the component
		/// model finds by name.
		/// </summary>
		[FpDescription("SpreadSkin.DynamicArrayRenderer")]
		[TypeConverter(typeof(GradientSelectionRendererConverter))]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public virtual ISelectionRenderer DynamicArrayRenderer
		{
			get { return m_dynamicArrayRenderer; }
			set 
			{
				// Compares references, so Changed is raised only for a different object. No
				// default-skin check applies.
				if (m_dynamicArrayRenderer != value)
				{
					m_dynamicArrayRenderer = value; 
					OnChanged(EventArgs.Empty); 
				}
			}
		}
	
		/// <summary>
		/// Any DashedSelectionRenderer counts as the default and is not persisted by the designer.
		/// A null renderer is not dashed, so for null this returns true.
		/// </summary>
		private bool ShouldSerializeDynamicArrayRenderer()
		{
			return !(this.DynamicArrayRenderer is DashedSelectionRenderer);
		}

		/// <summary>
		/// Stores a new dashed renderer built with false, the counterpart of the error renderer's
		/// true. As a new reference it always raises Changed.
		/// </summary>
		private void ResetDynamicArrayRenderer()
		{
			DynamicArrayRenderer = new DashedSelectionRenderer(false);
		}

		[FpDescription("SpreadSkin.DynamicArrayErrorRenderer")]
		[TypeConverter(typeof(GradientSelectionRendererConverter))]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public virtual ISelectionRenderer DynamicArrayErrorRenderer
		{
			get { return m_dynamicArrayErrorRenderer; }
			set 
			{
				if (m_dynamicArrayErrorRenderer != value)
				{
					m_dynamicArrayErrorRenderer = value; 
					OnChanged(EventArgs.Empty); 
				}
			}
		}

		private bool ShouldSerializeDynamicArrayErrorRenderer()
		{
			return !(this.DynamicArrayErrorRenderer is DashedSelectionRenderer);
		}

		/// <summary>
		/// The error variant of the reset builds the dashed renderer with true.
		/// </summary>
		private void ResetDynamicArrayErrorRenderer()
		{
			DynamicArrayErrorRenderer = new DashedSelectionRenderer(true);
		}

		[FpDescription("SpreadSkin.SparklineGroupRenderer")]
		[TypeConverter(typeof(FocusRendererConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public virtual IFocusIndicatorRenderer SparklineGroupRenderer
		{
			get { return m_sparkRenderer; }
			set
			{
				// Read-only on built-in skins like the style setters, but Changed is raised only
				// when the reference differs.
				if (IsDefaultSpreadSkin)
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable"));
				else
				{
					if (m_sparkRenderer != value)
					{
						m_sparkRenderer = value;
						OnChanged(EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// The note style, column focus and note renderer hooks return null in the base skin;
		/// derived skins can override them.
		/// </summary>
		internal virtual ChartPaintStyle CellNoteStyle
		{
			get { return null; }
		}

		internal virtual ChartPaintStyle RowNoteStyle
		{
			get { return null; }
		}

		internal virtual IFocusIndicatorRenderer ColumnFocusRenderer
		{
			get { return null; }
		}

		internal virtual INoteIndicatorRenderer CellNoteRenderer
		{
			get { return null; }
		}

		internal virtual INoteIndicatorRenderer RowNoteRenderer
		{
			get { return null; }
		}

		internal virtual INoteIndicatorRenderer ColumnNoteRenderer
		{
			get { return null; }
		}

        /// <summary>
        /// Gets or sets the ScrollBarRenderer property which specifies the type of rendering used for the scroll bars on the spreadsheet.
        /// </summary>
		[FpDescription("SpreadSkin.ScrollBarRenderer")]
		[TypeConverter(typeof(FlatScrollBarRendererConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public IScrollBarRenderer ScrollBarRenderer
		{
			get { return m_scrollBarRenderer; }
			set 
			{ 
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_scrollBarRenderer = value; 
				OnChanged(EventArgs.Empty); 
			}
		}
		
        /// <summary>
        /// Gets or sets the custom name of this object.
        /// </summary>
		[FpDescription("SpreadSkin.Name")]
		[DefaultValue("")]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public string Name
		{
			get
			{
				return m_name;
			}

			// A name of "Classic" is special-cased in ApplyToView and Apply(SheetView). Renaming a
			// skin to or from it changes how visual styles are set on the next application.
			set 
			{ 
				if (IsDefaultSpreadSkin) 
					throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.DefaultSpreadSkinsUnchangeable")); 
				else 
					m_name = value; 
				OnChanged(EventArgs.Empty); 
			}
		}

		private bool IsDefaultSpreadSkin
		{
			get
			{
				// Matches by GetHashCode, which this class takes from object through
				// base.GetHashCode, against each entry of DefaultSpreadSkins.Skins. It walks the
				// whole list on every guarded setter call.
				foreach (SpreadSkin s in DefaultSpreadSkins.Skins)
				{
					if (s.GetHashCode() == this.GetHashCode())
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Applies this visual style to the sheets of the specified spreadsheet.
		/// </summary>
		/// <param name="spread">An RalraNo object representing the spreadsheet.</param>
		public virtual void Apply(RalraNo spread)
		{
			// spread must not be null. Only the root workbook view is passed on, and ApplyToView
			// handles its sheets; a null root view makes the call do nothing.
			SpreadView view = spread.GetRootWorkbook();
			if (view != null)
			{
				ApplyToView(view);
			}
		}

		internal void RemoveView(SpreadView sheet)
		{
			// Drops the entry for sheet, together with any dead or null entries met on the way. It
			// walks backwards so that RemoveAt does not shift entries still to be visited.
			lock (m_syncRoot)
			{
				for (int i = m_targets.Count - 1; i >= 0; i--)
				{
					WeakReference target = (WeakReference)m_targets[i];
					if (target == null || !target.IsAlive || target.Target == sheet)
						m_targets.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Applies this visual style to the root worksheet of the specified spread view.
		/// </summary>
		/// <param name="sheet">A <see cref="SpreadView" /> representing the visible spread.</param>
		internal void ApplyToView(SpreadView sheet)
		{
			// Stays set for the whole application. Apply(SheetView) sees it already true and
			// leaves it for this method to clear.
			applying = true;
			if (sheet != null)
			{
				// A view belongs to one skin at a time. The previous skin forgets the view, so
				// that skin's later changes no longer reapply to it.
				if (sheet.Skin3 != null)
					sheet.Skin3.RemoveView(sheet);

				sheet.Skin3 = this;
				// The Classic skin turns visual styles off. Any other skin turns an Off setting
				// back to Auto and leaves other settings as they were.
				if (this.Name != null && this.Name == "Classic")
					sheet.VisualStyles = VisualStyles.Off;
				else if (sheet.VisualStyles == VisualStyles.Off)
				{
					sheet.VisualStyles = VisualStyles.Auto;
				}
				// The same scroll bar renderer instance goes to both scroll bars, and scroll bars
				// that do not exist are skipped.
				sheet.InterfaceRenderer = m_interfaceRenderer;
				if (sheet.HorizontalScrollBar != null)
					sheet.HorizontalScrollBar.Renderer = m_scrollBarRenderer;
				if (sheet.VerticalScrollBar != null)
					sheet.VerticalScrollBar.Renderer = m_scrollBarRenderer;
				sheet.SelectionRenderer = m_selectionRenderer;
				sheet.FocusRenderer = m_focusIndicatorRenderer;

				// Sheets are styled here only while the owner reports IsInitialized2 as false.
				// When the owner is being deserialized from designer code and still carries the
				// default skin, sheets with an ActiveSkin are skipped so that their own skin is
				// kept.
				if (sheet.Owner != null && !sheet.Owner.IsInitialized2)
				{
					bool suppressSheetModifier = sheet.Owner.CodeDomDeserializing && sheet.Owner.Skin == DefaultSpreadSkins.Default;
					foreach (SheetView s in sheet.Sheets)
					{
						if (suppressSheetModifier && s.ActiveSkin != null)
							continue;

						this.Apply(s);
					}
				}

				// For Classic, the scroll bars' own visual styles are also turned off, separately
				// from the view-level setting made above.
				if (this.Name != null && this.Name == "Classic")
				{
					if (sheet.HorizontalScrollBar != null)
						sheet.HorizontalScrollBar.VisualStyles = VisualStyles.Off;
					if (sheet.VerticalScrollBar != null)
						sheet.VerticalScrollBar.VisualStyles = VisualStyles.Off;
				}

				// The status bar gets this skin's status bar skin under the same
				// not-yet-initialized condition, and only when the owner has one. It is repainted
				// only if visible, and a null m_statusBarSkin leaves its current look.
				if (sheet.Owner != null && !sheet.Owner.IsInitialized2) if (sheet.Owner != null && sheet.Owner.StatusBar2 != null)
				{
					if (m_statusBarSkin != null)
					{
						sheet.Owner.StatusBar2.ApplySkin(m_statusBarSkin);
					}

					if (sheet.Owner.StatusBarVisible)
					{
						sheet.Owner.StatusBar2.Invalidate();
					}
				}

				lock (m_syncRoot)
				{
					// Registers each view once: an existing entry whose target is this view
					// prevents a duplicate, so repeated applications leave one weak reference per
					// view.
					bool found = false;
					foreach (object obj in m_targets)
					{
						WeakReference reference = (WeakReference)obj;
						if (reference.Target == sheet)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						WeakReference reference = new WeakReference(sheet);
						m_targets.Add(reference);
					}
				}

				// The owner is notified and the layout is reset last, after the renderers, sheet
				// styles and registration are in place.
				if (sheet.Owner != null)
					sheet.Owner.OnSkinApplied();
				sheet.ResetLayout();
			}
			// Cleared unconditionally, even when a caller had set the flag before.
			applying = false;
		}

		/// <summary>
		/// Applies this visual style to the specified sheet.
		/// </summary>
		/// <param name="sheet">A SheetView object representing the sheet.</param>
		public virtual void Apply(SheetView sheet)
		{
            // Sheets that refuse skins are left untouched, and applying is not changed.
            if (!sheet.CanApplySpreadSkin)
                return;


			// Only the outermost call owns the flag. A call made while applying is already true,
			// such as one from ApplyToView, leaves it for that caller to clear.
			bool oldIsApplying = applying;

			if (oldIsApplying == false)
			{
				applying = true;
			}
			//*****************************************************************************************
			//	添加检查机制防止命名样式的Nameparent引用自身可能出现的死循环
			//*****************************************************************************************

			if (this.ColumnHeaderDefaultStyle != null && this.ColumnHeaderDefaultStyle.Name == this.ColumnHeaderDefaultStyle.Parent)
				this.ColumnHeaderDefaultStyle.Parent = null;

			// Each check edits the skin's shared style object in place. For example, a style whose
			// Name and Parent are both Body ends with Parent null, and every sheet and shallow
			// copy sharing that object sees it. A Parent naming another style is kept.
			if (this.FilterBarDefaultStyle != null && this.FilterBarDefaultStyle.Name == this.FilterBarDefaultStyle.Parent)
				this.FilterBarDefaultStyle.Parent = null;
			
			if (this.FilterBarHeaderDefaultStyle != null && this.FilterBarHeaderDefaultStyle.Name == this.FilterBarHeaderDefaultStyle.Parent)
				this.FilterBarHeaderDefaultStyle.Parent = null;

			if (this.ColumnFooterDefaultStyle != null && this.ColumnFooterDefaultStyle.Name == this.ColumnFooterDefaultStyle.Parent)
				this.ColumnFooterDefaultStyle.Parent = null;

			if (this.RowHeaderDefaultStyle != null && this.RowHeaderDefaultStyle.Name == this.RowHeaderDefaultStyle.Parent)
				this.RowHeaderDefaultStyle.Parent = null;

			if (this.CornerDefaultStyle != null && this.CornerDefaultStyle.Name == this.CornerDefaultStyle.Parent)
				this.CornerDefaultStyle.Parent = null;

			if (this.CornerFooterDefaultStyle != null && this.CornerFooterDefaultStyle.Name == this.CornerFooterDefaultStyle.Parent)
				this.CornerFooterDefaultStyle.Parent = null;

			if (this.DefaultStyle != null && this.DefaultStyle.Name == this.DefaultStyle.Parent)
				this.DefaultStyle.Parent = null;

			// Styles found in DefaultStyleCollection.Styles are not added to the sheet. Every
			// other non-null skin style goes into the sheet's NamedStyles through InternalAdd, so
			// the sheet-level styles below can name it as parent.
			if (!IsStyleStored(this.ColumnHeaderDefaultStyle) && this.ColumnHeaderDefaultStyle != null)
			{

				sheet.NamedStyles.InternalAdd(this.ColumnHeaderDefaultStyle);
			}

			if (!IsStyleStored(this.FilterBarDefaultStyle) && this.FilterBarDefaultStyle != null)
			{
				sheet.NamedStyles.InternalAdd(this.FilterBarDefaultStyle);
			}
			if (!IsStyleStored(this.FilterBarHeaderDefaultStyle) && this.FilterBarHeaderDefaultStyle != null)
			{
				sheet.NamedStyles.InternalAdd(this.FilterBarHeaderDefaultStyle);
			}
			if (!IsStyleStored(this.ColumnFooterDefaultStyle) && this.ColumnFooterDefaultStyle != null)
			{

				sheet.NamedStyles.InternalAdd(this.ColumnFooterDefaultStyle);
			}

			if (!IsStyleStored(this.RowHeaderDefaultStyle) && this.RowHeaderDefaultStyle != null)
			{
				sheet.NamedStyles.InternalAdd(this.RowHeaderDefaultStyle);
			}

			if (!IsStyleStored(this.CornerDefaultStyle) && this.CornerDefaultStyle != null)
			{

				sheet.NamedStyles.InternalAdd(this.CornerDefaultStyle);
			}

			if (!IsStyleStored(this.CornerFooterDefaultStyle) && this.CornerFooterDefaultStyle != null)
			{

				sheet.NamedStyles.InternalAdd(this.CornerFooterDefaultStyle);
			}

			if (!IsStyleStored(this.DefaultStyle) && this.DefaultStyle != null)
			{

				sheet.NamedStyles.InternalAdd(this.DefaultStyle);
			}

			// Each sheet-level slot follows one pattern. If the sheet already has a style and the
			// skin has one, the sheet style keeps its own settings, but its parent is reset and
			// set to the skin style's name. If only the skin has one, the sheet gets a new unnamed
			// NamedStyle whose parent is that name. If the skin has none, the sheet slot becomes
			// null and drops any existing sheet style.
			if (sheet.DefaultStyle != null && this.DefaultStyle != null)
			{
				sheet.DefaultStyle.ResetParent();
				sheet.DefaultStyle.Parent = this.DefaultStyle.Name;
				// Notes are refreshed only when the skin's default style sets note styling and the
				// sheet updates notes automatically.
				if (this.DefaultStyle.IsNoteStyleSet() && sheet.AutoUpdateNotes)
					sheet.UpdateNotes(-1, -1);
			}
			else
			{
				if (this.DefaultStyle != null)
				{
					sheet.DefaultStyleInternal = new NamedStyle("", this.DefaultStyle.Name);
				}
				else if (this.DefaultStyle == null)
				{
					sheet.DefaultStyleInternal = null;
				}
			}

			// For Classic the sheet-level setting becomes Auto, while ApplyToView turns the
			// view-level setting Off.
			if (this.Name != null && this.Name == "Classic")
				sheet.VisualStyles = VisualStyles.Auto;

			if ((sheet.ColumnFooterDefault) != null && this.ColumnFooterDefaultStyle != null)
			{
				sheet.ColumnFooterDefault.ResetParent();
				sheet.ColumnFooterDefault.Parent = this.ColumnFooterDefaultStyle.Name;
			}
			else
			{
				if (this.ColumnFooterDefaultStyle != null)
				{
					sheet.ColumnFooterDefault = new NamedStyle("", this.ColumnFooterDefaultStyle.Name);
				}
				else if (this.ColumnFooterDefaultStyle == null)
				{
					sheet.ColumnFooterDefault = null;
				}
			}

			if (sheet.ColumnHeaderDefault != null && this.ColumnHeaderDefaultStyle != null)
			{
				sheet.ColumnHeaderDefault.ResetParent();

				sheet.ColumnHeaderDefault.Parent = this.ColumnHeaderDefaultStyle.Name;
			}
			else
			{
				if (this.ColumnHeaderDefaultStyle != null)
				{
					sheet.ColumnHeaderDefault = new NamedStyle("", this.ColumnHeaderDefaultStyle.Name);
				}
				else if (this.ColumnHeaderDefaultStyle == null)
				{
					sheet.ColumnHeaderDefault = null;
				}
			}

			// sheet.FilterBar is read without a null check, so the sheet must have a filter bar
			// object.
			if (sheet.FilterBar.DefaultStyle != null && this.FilterBarDefaultStyle != null)
			{
				sheet.FilterBar.DefaultStyle.ResetParent();

				sheet.FilterBar.DefaultStyle.Parent = this.FilterBarDefaultStyle.Name;
			}
			else
			{
				if (this.FilterBarDefaultStyle != null)
				{
					sheet.FilterBar.DefaultStyle = new NamedStyle("", this.FilterBarDefaultStyle.Name);
				}
				else if (this.FilterBarDefaultStyle == null)
				{
					sheet.FilterBar.DefaultStyle = null;
				}
			}
			// The filter bar header style is held on the sheet itself, while the filter bar
			// default style is held on sheet.FilterBar.
			if (sheet.FilterBarHeaderStyle != null && this.FilterBarHeaderDefaultStyle != null)
			{
				sheet.FilterBarHeaderStyle.ResetParent();

				sheet.FilterBarHeaderStyle.Parent = this.FilterBarHeaderDefaultStyle.Name;
			}
			else
			{
				if (this.FilterBarHeaderDefaultStyle != null)
				{
					sheet.FilterBarHeaderStyle = new NamedStyle("", this.FilterBarHeaderDefaultStyle.Name);
				}
				else if (this.FilterBarHeaderDefaultStyle == null)
				{
					sheet.FilterBarHeaderStyle = null;
				}
			}
			if (sheet.RowHeaderDefault != null && this.RowHeaderDefaultStyle != null)
			{
				sheet.RowHeaderDefault.ResetParent();

				sheet.RowHeaderDefault.Parent = this.RowHeaderDefaultStyle.Name;
			}

			else
			{
				if (this.RowHeaderDefaultStyle != null)
				{
					sheet.RowHeaderDefault = new NamedStyle("", this.RowHeaderDefaultStyle.Name);
				}

				else if (this.m_rowHeaderDefaultStyle == null)
				{
					sheet.RowHeaderDefault = null;
				}
			}

			if (sheet.footerCellStyle != null && this.CornerDefaultStyle != null)
			{
				sheet.SheetCornerStyle.ResetParent();
				sheet.SheetCornerStyle.Parent = this.CornerDefaultStyle.Name;
			}
			else
			{
				if (this.CornerDefaultStyle != null)
				{
					sheet.SheetCornerStyleInternal = new NamedStyle("", this.CornerDefaultStyle.Name);
				}
				else if (this.CornerDefaultStyle == null)
				{
					sheet.SheetCornerStyleInternal = null;
				}
			}

			// Unlike the other slots, the footer corner is re-parented only when cachedCellStyle's
			// parent does not already name the skin's footer corner style; when it does, the
			// existing style is left as it is.
			if (sheet.cachedCellStyle != null && this.CornerFooterDefaultStyle != null)
			{
				if (sheet.cachedCellStyle.Parent != this.CornerFooterDefaultStyle.Name)
				{
					sheet.ColumnFooterSheetCornerStyleInternal.ResetParent();
					sheet.ColumnFooterSheetCornerStyleInternal.Parent = this.CornerFooterDefaultStyle.Name;
				}
			}
			else
			{
				if (this.CornerFooterDefaultStyle != null)
				{
					sheet.ColumnFooterSheetCornerStyleInternal = new NamedStyle("", this.CornerFooterDefaultStyle.Name);
				}
				else if (this.CornerFooterDefaultStyle == null)
				{
					sheet.ColumnFooterSheetCornerStyleInternal = null;
				}
			}

			// Cleared before the child views and the ActiveSkin are handled, and only when this
			// call set it.
			if (oldIsApplying == false)
			{
				applying = false;
			}

			// Child sheets are not styled directly. Every view that shows a child sheet gets the
			// whole skin through ApplyToView, which also registers that view for later
			// reapplication.
			ArrayList childSheets = sheet.GetChildSheets();
			foreach (SheetView child in childSheets)
				if (child.ContainingViews != null)
					foreach (SpreadView v in child.ContainingViews)
						ApplyToView(v);

			// A sheet with its own non-default ActiveSkin gets that skin applied on top of this
			// one. The header, footer and row header visibility and AutoFilterMode are read first
			// and written back afterwards, so that skin cannot change what is shown or how
			// filtering works.
			if (sheet.ActiveSkin != null && sheet.ActiveSkin != DefaultSkins.Default)
			{
				bool colHeader = sheet.ColumnHeaderVisible;
				bool colFooter = sheet.ColumnFooterVisible;
				bool rowHeader = sheet.RowHeaderVisible;
				AutoFilterMode afm = sheet.AutoFilterMode;
				sheet.ActiveSkin.Apply(sheet);
				sheet.RowHeaderVisible = rowHeader;
				sheet.ColumnFooterVisible = colFooter;
				sheet.ColumnHeaderVisible = colHeader;
				sheet.AutoFilterMode = afm;
			}
            // The cached sheet style is cleared last, after every style link above has changed.
            sheet.Worksheet.ClearCachedSheetStyle(false);
		}

        /// <summary>
        /// Null counts as not stored; otherwise membership is tested with Contains on
        /// DefaultStyleCollection.Styles. Styles found there are not copied into a sheet's
        /// NamedStyles.
        /// </summary>
        private bool IsStyleStored(NamedStyle style)
        {
            if (style == null)
            {
                return false;
            }
            return DefaultStyleCollection.Styles.Contains(style);
        }

		/// <summary>
		/// Saves the specified visual style to a file.
		/// </summary>
		/// <param name="skin">A ISpreadSkin object that represents the visual style to save.</param>
		/// <param name="fileName">A string containing the file name.</param>
		[FpDescription("SpreadSkin.SaveToFile")]
		public static void Save(SpreadSkin skin, string fileName)
		{
			// A null skin is rejected before any path is built.
			if (skin == null)
				throw new ArgumentNullException("skin");
			try
			{
				if (fileName == null)
				{
					// The name is appended to the current directory with no separator, so a
					// directory of /app and a skin named Blue give /appBlue.skn.
					fileName = Environment.CurrentDirectory + skin.Name + ".skn";
				}
                // The success flag from SaveObject is not used. Failures surface only as
                // exceptions, which the catch rethrows unchanged.
                bool success = Serializer.SaveObject(skin, typeof(ISerializeSupport), fileName, "SpreadSkin");
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Saves the specified visual style to a stream.
		/// </summary>
		/// <param name="skin">A SpreadSkin object that represents the visual style to save.</param>
		/// <param name="stream">A System.IO.Stream that represents the target stream.</param>
		[FpDescription("SpreadSkin.SaveToStream")]
		public static void Save(SpreadSkin skin, Stream stream)
		{
			// There is no null check here, unlike the file overload. The element name SpreadSkin
			// matches what Load expects.
			Serializer.SaveObject(skin, typeof(ISerializeSupport), stream, "SpreadSkin");
		}

		/// <summary>
		/// Loads a visual style from a specified file.
		/// </summary>
		/// <param name="fileName">A string containing the file name.</param>
		/// <returns>A SpreadSkin object that represents the loaded visual style.</returns>
		[FpDescription("SpreadSkin.LoadFromFile")]
		public static SpreadSkin Load(string fileName)
		{
			try
			{
                // The loaded object is cast to SpreadSkin, so content of another type fails with
                // InvalidCastException; other errors are rethrown as they are.
                return (SpreadSkin)Serializer.LoadObject(typeof(SpreadSkin), fileName, "SpreadSkin");
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Loads a visual style from a specifed stream.
		/// </summary>
		/// <param name="stream">A stream that contains the loaded visual style.</param>
		/// <returns>The loaded visual style.</returns>
		[FpDescription("SpreadSkin.LoadFromStream")]
		public static SpreadSkin Load(Stream stream)
		{
			try
			{
                // Applies the same cast and rethrow as the file overload, reading from the
                // stream's current position.
                return (SpreadSkin)Serializer.LoadObject(typeof(SpreadSkin), stream, "SpreadSkin");
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Saves the visual style to an XmlTextWriter file.
		/// </summary>
		/// <param name="w">An XmlTextWriter object that represents the target file.</param>
		/// <returns>True if the visual style was saved; otherwise, False.</returns>
		[FpDescription("SpreadSkin.SaveToXML")]
		public bool Serialize(XmlTextWriter w)
		{
			#region version 6_3
			// Name is written only when non-empty, so a skin with an empty name reloads with the
			// default empty string.
			if (this.m_name != null && this.m_name.Length > 0)
			{
				Serializer.SerializeString(this.m_name, "Name", w);
			}
            // The focus, interface, scroll bar and selection renderers and all the NamedStyle and
            // status bar fields are always handed to SerializeObject, whatever their values. The
            // sparkline renderer is written only when set.
            Serializer.SerializeObject(this.m_focusIndicatorRenderer, "FocusIndicatorRenderer", w);
			if (this.m_sparkRenderer != null)
			{
				Serializer.SerializeObject(this.m_sparkRenderer, "SparklineGroupRenderer", w);
			}

            Serializer.SerializeObject(this.m_interfaceRenderer, "InterfaceRenderer", w);
            Serializer.SerializeObject(this.m_scrollBarRenderer, "ScrollBarRenderer", w);
            Serializer.SerializeObject(this.m_selectionRenderer, "SelectionRenderer", w);
			Serializer.SerializeObject(this.m_defaultStyle, "DefaultStyle", w);
			Serializer.SerializeObject(this.m_columnHeaderDefaultStyle, "columnHeaderDefaultStyle", w);
			Serializer.SerializeObject(this.m_filterBarDefaultStyle, "filterBarDefaultStyle", w);
			Serializer.SerializeObject(this.m_filterBarHeaderDefaultStyle, "filterBarHeaderDefaultStyle", w);
			Serializer.SerializeObject(this.m_columnFooterDefaultStyle, "columnFooterDefaultStyle", w);
			Serializer.SerializeObject(this.m_rowHeaderDefaultStyle, "rowHeaderDefaultStyle", w);
			Serializer.SerializeObject(this.m_cornerDefaultStyle, "cornerDefaultStyle", w);
			Serializer.SerializeObject(this.m_statusBarSkin, "statusBarSkin", w);
            Serializer.SerializeObject(this.m_cornerFooterDefaultStyle, "cornerFooterDefaultStyle", w);

            // Dashed dynamic array renderers count as the default and are not written. On load,
            // the fields keep what the new instance held.
            if (this.DynamicArrayErrorRenderer != null && !(this.DynamicArrayErrorRenderer is DashedSelectionRenderer))
            {
                Serializer.SerializeObject(this.DynamicArrayErrorRenderer, "DynamicArrayErrorRenderer", w);
            }

            if (this.DynamicArrayRenderer != null && !(this.DynamicArrayRenderer is DashedSelectionRenderer))
            {
                Serializer.SerializeObject(this.DynamicArrayRenderer, "DynamicArrayRenderer", w);
            }

            if (this.m_headerHoverStyle != null && !this.m_headerHoverStyle.IsEmpty)
            {
                Serializer.SerializeObject(this.m_headerHoverStyle, "headerHoverStyle", w);
            }

            // Element names do not match property names: HeaderSelectedStyle is written as
            // headerActiveStyle, and HeaderContainsSelectedStyle as headerSelectedStyle.
            // Deserialize maps them back the same way.
            if (this.m_headerSelectedStyle != null && !this.m_headerSelectedStyle.IsEmpty)
            {
                Serializer.SerializeObject(this.m_headerSelectedStyle, "headerActiveStyle", w);
            }

            if (this.m_headerContainsSelectedStyle != null && !this.m_headerContainsSelectedStyle.IsEmpty)
            {
                Serializer.SerializeObject(this.m_headerContainsSelectedStyle, "headerSelectedStyle", w);
            }
            #endregion
            // Always reports success; errors show only as exceptions from Serializer.
            return true;
		}


		/// <summary>
		/// Called with the reader on the skin element; it reads the child elements into the fields.
		/// </summary>
		[FpDescription("SpreadSkin.LoadFromXML")]
		public bool Deserialize(XmlNodeReader r)
		{
			#region load properties
            // moveToNextNode turns false after a child object is read with ExtractNode. The code
            // treats that as leaving the reader already on the following node, so the next pass
            // skips Read.
            bool moveToNextNode = true;
            // A self-closing skin element has no children, so nothing is read and the fields keep
            // their current values.
            if (r.IsEmptyElement)
            {
                return true;
            }
			// The loop ends only when Read returns false. End elements are passed over with
			// continue, so the reader is consumed to its end instead of stopping at the skin's
			// closing tag.
			while (true)
			{
                if (moveToNextNode)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    moveToNextNode = true;
                }
        
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
                        #region version 6_3
						// DeserializeString is followed by continue, which keeps moveToNextNode
						// true, so the next pass calls Read.
						if (r.Name.Equals("Name"))
						{
							this.m_name = Serializer.DeserializeString(r);
							continue;
						}

						if (r.Name.Equals("FocusIndicatorRenderer"))
						{
                            // Inside the switch, break leaves only the switch, and the while loop
                            // resumes with Read skipped.
                            this.m_focusIndicatorRenderer = (IFocusIndicatorRenderer)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IFocusIndicatorRenderer));
                            moveToNextNode = false;
							break;
						}
						
						if (r.Name.Equals("SparklineGroupRenderer"))
						{
                            this.m_sparkRenderer = (IFocusIndicatorRenderer)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IFocusIndicatorRenderer));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("InterfaceRenderer"))
						{
                            this.m_interfaceRenderer = (IInterfaceRenderer)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IInterfaceRenderer));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("ScrollBarRenderer"))
						{
                            this.m_scrollBarRenderer = (IScrollBarRenderer)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IScrollBarRenderer));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("SelectionRenderer"))
						{
                            this.m_selectionRenderer = (ISelectionRenderer)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(ISelectionRenderer));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("DefaultStyle"))
						{
                            this.m_defaultStyle = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("columnHeaderDefaultStyle"))
						{
                            this.m_columnHeaderDefaultStyle = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            moveToNextNode = false;
							break;
						}
						
						if (r.Name.Equals("filterBarDefaultStyle"))
						{
							this.m_filterBarDefaultStyle = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
							moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("filterBarHeaderDefaultStyle"))
						{
							this.m_filterBarHeaderDefaultStyle = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
							moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("columnFooterDefaultStyle"))
						{
                            this.m_columnFooterDefaultStyle = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("rowHeaderDefaultStyle"))
						{
                            this.m_rowHeaderDefaultStyle = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("cornerDefaultStyle"))
						{
                            this.m_cornerDefaultStyle = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("statusBarSkin"))
						{
                            this.m_statusBarSkin = (StatusBarSkin)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StatusBarSkin));
                            moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("cornerFooterDefaultStyle"))
						{
							this.m_cornerFooterDefaultStyle = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(NamedStyle));
							moveToNextNode = false;
							break;
						}

                        // These two go through the property setters, so each raises Changed when
                        // the reference differs. The fields above are written directly and raise
                        // nothing.
                        if (r.Name.Equals("DynamicArrayErrorRenderer"))
                        {
                            this.DynamicArrayErrorRenderer = (ISelectionRenderer)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(ISelectionRenderer));
                            moveToNextNode = false;
                            break;
                        }

                        if (r.Name.Equals("DynamicArrayRenderer"))
                        {
                            this.DynamicArrayRenderer = (ISelectionRenderer)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(ISelectionRenderer));
                            moveToNextNode = false;
                            break;
                        }

                        // Both capitalizations are accepted. headerSelectedStyle fills
                        // HeaderContainsSelectedStyle, matching the name Serialize writes it
                        // under, and the setter raises Changed.
                        if (r.Name.Equals("HeaderSelectedStyle") || r.Name.Equals("headerSelectedStyle"))
						{
							this.HeaderContainsSelectedStyle = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StyleInfo));
							moveToNextNode = false;
							break;
						}

						// headerActiveStyle fills HeaderSelectedStyle, the reverse of the mapping
						// in Serialize.
						if (r.Name.Equals("HeaderActiveStyle") || r.Name.Equals("headerActiveStyle"))
						{
							this.HeaderSelectedStyle = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StyleInfo));
							moveToNextNode = false;
							break;
						}

						if (r.Name.Equals("HeaderHoverStyle") || r.Name.Equals("headerHoverStyle"))
						{
							this.HeaderHoverStyle = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(StyleInfo));
							moveToNextNode = false;
							break;
						}

						#endregion
						// Unknown elements fall through here. The next Read moves into their
						// content, so their children are matched against the same names.
						break;

					case XmlNodeType.Text:
						break;

					case XmlNodeType.EndElement:
						continue;

					default:
						break;
				}
			}
			#endregion
			return true;
		}

		/// <summary>
		/// Creates a new object containing a copy of this object.
		/// </summary>
		/// <returns>The new object.</returns>
		public object Clone()
		{
            // Clone is shallow: the copy constructor shares every renderer and style with this
            // skin. CloneSkin with its default argument makes independent copies instead.
            SpreadSkin skin = new SpreadSkin(this);
			return skin;
		}

        /// <summary>
        /// With useAltClone true, it builds a deep copy field by field, cloning each renderer that
        /// implements ICloneable and each style. With false, it falls back to the shallow Clone.
        /// </summary>
        internal object CloneSkin(bool useAltClone = true)
        {
            if (useAltClone)
            {
                SpreadSkin skin = new SpreadSkin();
                // Setting Name through the property raises Changed on the new skin, which has no
                // recorded views or handlers yet.
                skin.Name = this.Name;
                skin.m_interfaceRenderer = this.m_interfaceRenderer != null && this.m_interfaceRenderer is ICloneable ? ((ICloneable)this.m_interfaceRenderer).Clone() as IInterfaceRenderer : this.m_interfaceRenderer;
                skin.m_scrollBarRenderer = this.m_scrollBarRenderer != null && this.m_scrollBarRenderer is ICloneable ? ((ICloneable)this.m_scrollBarRenderer).Clone() as IScrollBarRenderer : this.m_scrollBarRenderer;
                skin.m_selectionRenderer = this.m_selectionRenderer != null && this.m_selectionRenderer is ICloneable ? ((ICloneable)this.m_selectionRenderer).Clone() as ISelectionRenderer : this.m_selectionRenderer;
                skin.m_focusIndicatorRenderer = this.m_focusIndicatorRenderer != null && this.m_focusIndicatorRenderer is ICloneable ? ((ICloneable)this.m_focusIndicatorRenderer).Clone() as IFocusIndicatorRenderer : this.m_focusIndicatorRenderer;
                skin.m_sparkRenderer = this.m_sparkRenderer != null && this.m_sparkRenderer is ICloneable ? ((ICloneable)this.m_sparkRenderer).Clone() as IFocusIndicatorRenderer : this.m_sparkRenderer;
                skin.m_defaultStyle = this.m_defaultStyle != null ? this.m_defaultStyle.Clone() as NamedStyle : null;
                skin.m_columnHeaderDefaultStyle = this.m_columnHeaderDefaultStyle != null ? this.m_columnHeaderDefaultStyle.Clone() as NamedStyle : null;
                skin.m_columnFooterDefaultStyle = this.m_columnFooterDefaultStyle != null ? this.m_columnFooterDefaultStyle.Clone() as NamedStyle : null;
                skin.m_rowHeaderDefaultStyle = this.m_rowHeaderDefaultStyle != null ? this.m_rowHeaderDefaultStyle.Clone() as NamedStyle : null;
                skin.m_cornerDefaultStyle = this.m_cornerDefaultStyle != null ? this.m_cornerDefaultStyle.Clone() as NamedStyle : null;
                skin.m_cornerFooterDefaultStyle = this.m_cornerFooterDefaultStyle != null ? this.m_cornerFooterDefaultStyle.Clone() as NamedStyle : null;
                skin.m_filterBarDefaultStyle = this.m_filterBarDefaultStyle != null ? this.m_filterBarDefaultStyle.Clone() as NamedStyle : null;
                skin.m_filterBarHeaderDefaultStyle = this.m_filterBarHeaderDefaultStyle != null ? this.m_filterBarHeaderDefaultStyle.Clone() as NamedStyle : null;
                skin.m_statusBarSkin = this.m_statusBarSkin != null && this.m_statusBarSkin is ICloneable ? ((ICloneable)this.m_statusBarSkin).Clone() as StatusBarSkin : this.m_statusBarSkin;
                // Dashed dynamic array renderers are left out, so the copy's field stays null, as
                // in the deep branch of the private CopyFrom.
                if (!(this.DynamicArrayRenderer is DashedSelectionRenderer))
                {
                    skin.DynamicArrayRenderer = this.DynamicArrayRenderer != null && this.DynamicArrayRenderer is ICloneable ? ((ICloneable)this.DynamicArrayRenderer).Clone() as ISelectionRenderer : this.DynamicArrayRenderer;
                }
                if (!(this.DynamicArrayErrorRenderer is DashedSelectionRenderer))
                {
                    skin.DynamicArrayErrorRenderer = this.DynamicArrayErrorRenderer != null && this.DynamicArrayErrorRenderer is ICloneable ? ((ICloneable)this.DynamicArrayErrorRenderer).Clone() as ISelectionRenderer : this.DynamicArrayErrorRenderer;
                }
                skin.HeaderSelectedStyle = this.HeaderSelectedStyle != null ? this.HeaderSelectedStyle.Clone() as StyleInfo : null;
                skin.HeaderContainsSelectedStyle = this.HeaderContainsSelectedStyle != null ? this.HeaderContainsSelectedStyle.Clone() as StyleInfo : null;
                skin.HeaderHoverStyle = this.HeaderHoverStyle != null ? this.HeaderHoverStyle.Clone() as StyleInfo : null;
                return skin;
            }
            return this.Clone();
        }

        /// <summary>
        /// Copies the information from the specified object into this object.
        /// </summary>
        /// <param name="skin">The object from which to get information.</param>
        public void CopyFrom(SpreadSkin skin)
        {
            // skin must not be null. All fields are taken by reference, so both skins share
            // renderers and styles, and the directly written fields are not checked against the
            // default skins.
            this.m_name = skin.Name;

            m_interfaceRenderer = skin.InterfaceRenderer;
            m_scrollBarRenderer = skin.m_scrollBarRenderer;
            m_selectionRenderer = skin.SelectionRenderer;
            m_focusIndicatorRenderer = skin.FocusRenderer;
            m_sparkRenderer = skin.SparklineGroupRenderer;
            m_defaultStyle = skin.DefaultStyle;
            m_columnHeaderDefaultStyle = skin.ColumnHeaderDefaultStyle;
            m_columnFooterDefaultStyle = skin.ColumnFooterDefaultStyle;
            m_rowHeaderDefaultStyle = skin.RowHeaderDefaultStyle;
            m_cornerDefaultStyle = skin.CornerDefaultStyle;
            m_cornerFooterDefaultStyle = skin.CornerFooterDefaultStyle;
            m_filterBarDefaultStyle = skin.FilterBarDefaultStyle;
            m_filterBarHeaderDefaultStyle = skin.FilterBarHeaderDefaultStyle;
            m_statusBarSkin = skin.m_statusBarSkin;
            // The last five go through setters. The dynamic array renderers raise Changed only
            // when they differ, while the three header styles always do, so one call can reapply
            // this skin to the recorded views several times.
            DynamicArrayRenderer = skin.DynamicArrayRenderer;
            DynamicArrayErrorRenderer = skin.DynamicArrayErrorRenderer;
            HeaderSelectedStyle = skin.HeaderSelectedStyle;
            HeaderHoverStyle = skin.HeaderHoverStyle;
            HeaderContainsSelectedStyle = skin.HeaderContainsSelectedStyle;
        }
		/// <summary>
		/// Determines whether the specified object is the same as this object.
		/// </summary>
		/// <param name="o">The object to compare to this object.  This object can be null.</param>
		/// <returns>True if the object is the same; otherwise, False.</returns>
		public override bool Equals(object o)
		{
			// Compares 14 properties by reference, not by content, so a shallow copy is equal
			// while a copy holding cloned styles is not. The sparkline and dynamic array renderers
			// and the header state styles are not compared. A null or non-SpreadSkin argument
			// returns false.
			if (o is SpreadSkin)
			{
				SpreadSkin temp = (SpreadSkin)o;

				if (temp.ColumnHeaderDefaultStyle == ColumnHeaderDefaultStyle && temp.ColumnFooterDefaultStyle == ColumnFooterDefaultStyle && temp.CornerDefaultStyle == CornerDefaultStyle && temp.DefaultStyle == DefaultStyle && temp.InterfaceRenderer == InterfaceRenderer && temp.Name == Name && temp.RowHeaderDefaultStyle == RowHeaderDefaultStyle && temp.ScrollBarRenderer == ScrollBarRenderer && temp.SelectionRenderer == SelectionRenderer && temp.FocusRenderer == FocusRenderer && temp.FilterBarDefaultStyle == FilterBarDefaultStyle && temp.FilterBarHeaderDefaultStyle == FilterBarHeaderDefaultStyle && temp.StatusBarSkin == this.StatusBarSkin && temp.CornerFooterDefaultStyle == CornerFooterDefaultStyle)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the hash code for this object.
		/// </summary>
		/// <returns>The hash code, a number that can be used to identify the object.</returns>
		public override int GetHashCode()
		{
			// Inherited from object, so the hash identifies the instance; IsDefaultSpreadSkin
			// relies on it to recognize built-in skins.
			return base.GetHashCode ();
		}
		#endregion


		#region Properties
        /// <summary>
        /// Gets the renderer for the default style.
        /// </summary>
		[Browsable(false)]
		public virtual FarPoint.Win.Spread.CellType.IRenderer Renderer { get { return (m_defaultStyle != null) ? m_defaultStyle.Renderer : null; } }

        /// <summary>
        /// Gets the renderer for the column header default style.
        /// </summary>
		[Browsable(false)]
		public virtual FarPoint.Win.Spread.CellType.IRenderer ColumnHeaderRenderer { get { return (m_columnHeaderDefaultStyle != null) ? m_columnHeaderDefaultStyle.Renderer : null; } }

        /// <summary>
        /// Gets the renderer for the row header default style.
        /// </summary>
        [Browsable(false)]
        public virtual FarPoint.Win.Spread.CellType.IRenderer RowHeaderRenderer { get { return (m_rowHeaderDefaultStyle != null) ? m_rowHeaderDefaultStyle.Renderer : null; } }

        /// <summary>
        /// Gets the renderer for the corner default style.
        /// </summary>
		[Browsable(false)]
        public virtual FarPoint.Win.Spread.CellType.IRenderer CornerRenderer { get { return (m_cornerDefaultStyle != null) ? m_cornerDefaultStyle.Renderer : null; } }

        /// <summary>
        /// Gets the renderer for the column footer default style.
        /// </summary>
		[Browsable(false)]
        public virtual FarPoint.Win.Spread.CellType.IRenderer ColumnFooterRenderer { get { return (m_columnFooterDefaultStyle != null) ? m_columnFooterDefaultStyle.Renderer : null; } }

        /// <summary>
        /// Gets the renderer for the footer default style.
        /// </summary>
		[Browsable(false)]
		public virtual FarPoint.Win.Spread.CellType.IRenderer FooterCornerRenderer { get { return (m_cornerFooterDefaultStyle != null) ? m_cornerFooterDefaultStyle.Renderer : null; } }
	
        /// <summary>
        /// Gets the background color of the default style.
        /// </summary>
		public virtual Color GetBackColor()
		{
			// Color.Empty signals that the skin has no default style. The header, corner and
			// footer getters below follow the same rule for their own styles.
			return (m_defaultStyle != null) ? m_defaultStyle.BackColor : Color.Empty;
		}

        /// <summary>
        /// Gets the foreground color of the default style.
        /// </summary>
		public virtual Color GetForeColor()
		{
			return (m_defaultStyle != null) ? m_defaultStyle.ForeColor : Color.Empty;
		}

        /// <summary>
        /// Gets the background color of the column header default style.
        /// </summary>
		public virtual Color GetHeaderBackColor()
		{
			return (m_columnHeaderDefaultStyle != null) ? m_columnHeaderDefaultStyle.BackColor : Color.Empty;
		}

        /// <summary>
        /// Gets the foreground color of the column header default style.
        /// </summary>
		public virtual Color GetHeaderForeColor()
		{
			return (m_columnHeaderDefaultStyle != null) ? m_columnHeaderDefaultStyle.ForeColor : Color.Empty;
		}

        /// <summary>
        /// Gets the foreground color of the corner default style.
        /// </summary>
		internal virtual Color GetCornerForeColor()
		{
			return (m_cornerDefaultStyle != null) ? m_cornerDefaultStyle.ForeColor : Color.Empty;
		}

        /// <summary>
        /// Gets the background color of the corner default style.
        /// </summary>
		internal virtual Color GetCornerBackColor()
		{
			return (m_cornerDefaultStyle != null) ? m_cornerDefaultStyle.BackColor : Color.Empty;
		}

        /// <summary>
        /// Gets the foreground color of the footer default style.
        /// </summary>
		internal virtual Color GetCornerFooterForeColor()
		{
			return (m_cornerFooterDefaultStyle != null) ? m_cornerFooterDefaultStyle.ForeColor : Color.Empty;
		}

        /// <summary>
        /// Gets the background color of the footer default style.
        /// </summary>
		internal virtual Color GetCornerFooterBackColor()
		{
			return (m_cornerFooterDefaultStyle != null) ? m_cornerFooterDefaultStyle.BackColor : Color.Empty;
		}

        /// <summary>
        /// Gets the foreground color of the column footer default style.
        /// </summary>
		internal virtual Color GetColumnFooterForeColor()
		{
			return (m_columnFooterDefaultStyle != null) ? m_columnFooterDefaultStyle.ForeColor : Color.Empty;
		}

        /// <summary>
        /// Gets the background color of the column footer default style.
        /// </summary>
		internal virtual Color GetColumnFooterBackColor()
		{
			return (m_columnFooterDefaultStyle != null) ? m_columnFooterDefaultStyle.BackColor : Color.Empty;
		}

		/// <summary>
		/// The base skin does no DPI or zoom scaling and returns height unchanged; derived skins
		/// can override it. For example, height 20 at zoom 1.5 stays 20 here.
		/// </summary>
		internal virtual int AdjustForDpi(int height, float zoom, bool isMaxHeight = false)
		{
			return height;
		}
		internal virtual int AdjustForDpiSimple(int height, float zoom)
		{
			return height;
		}

        /// <summary>
        /// Gets the default height, in pixels, of the column headers.
        /// </summary>
		[Browsable(false)]
		public virtual int DefaultColumnHeaderRowHeight { get { return 20; } }

        /// <summary>
        /// Gets the default height, in pixels, of the column footers.
        /// </summary>
		[Browsable(false)]
		public virtual int DefaultColumnFooterRowHeight { get { return 20; } }

        /// <summary>
        /// Gets the default width, in pixels, of the row headers.
        /// </summary>
		[Browsable(false)]
		public virtual int DefaultRowHeaderColumnWidth { get { return 35; } }
		#endregion
		#region Internal
		/// <summary>
		/// Ignores zoom and returns the system scroll bar size; derived skins can override it to
		/// scale the size.
		/// </summary>
		internal virtual int GetScrollBarHeight(float zoom)
		{
			return SystemInformation.HorizontalScrollBarHeight;
		}
		internal virtual int GetScrollBarWidth(float zoom)
		{
			return SystemInformation.VerticalScrollBarWidth;
		}
		/// <summary>
		/// Fixed layout metrics of the base skin; derived skins can override each one.
		/// </summary>
		internal virtual int DefaultSplitterWidth { get { return 6; } }
		internal virtual int ZeroOffset { get { return 0; } }
		internal virtual int TabStripPadding { get { return 3; } }
		internal virtual int TabStripSpacing { get { return 3; } }
		internal virtual System.Drawing.Brush TabStripBrush { get { return null; } }
		internal virtual int ScrollBarMargin { get { return 6; } }
		internal virtual int ScrollBarStepCount { get { return 2; } }
		/// <summary>
		/// Returns its argument unchanged in the base skin.
		/// </summary>
		internal virtual int MapIndex(int height)
		{
			return height;
		}

		#region Tabstrip
		/// <summary>
		/// Allocates a new array on every call, listing Home, Previous, Next and End in that order.
		/// </summary>
		internal virtual TabStripButtonLayout[] GetTabStripButtons()
		{
			return new TabStripButtonLayout[] {
				new TabStripButtonLayout(TabStripButton.Home),
				new TabStripButtonLayout(TabStripButton.Previous),
				new TabStripButtonLayout(TabStripButton.Next),
				new TabStripButtonLayout(TabStripButton.End)
			};
		}
		/// <summary>
		/// The base skin has no primary or secondary tab button and returns null.
		/// </summary>
		internal virtual TabStripButtonLayout GetPrimaryTabButton()
		{
			return null;
		}
		internal virtual TabStripButtonLayout GetSecondaryTabButton()
		{
			return null;
		}
		#endregion

		internal virtual ToolStripRenderer DefaultToolStripRenderer
		{
			get
			{
				// Created on first read and cached in a static field, so every skin instance
				// returns the same MenuRenderer.
				ToolStripRenderer renderer = SpreadSkin.dotNetToolStripRenderer;
				if (renderer == null)
				{
					SpreadSkin.dotNetToolStripRenderer = renderer = new MenuRenderer();
					return renderer;
				}
				return renderer;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual ToolStripRenderer ContextMenuRenderer
		{
			get 
			{ 
				// Uses the same lazy static pattern with BaseMenuRenderer, held apart from the
				// tool strip renderer.
				ToolStripRenderer renderer = defaultContextMenuRenderer;
				if (renderer == null)
				{
					SpreadSkin.defaultContextMenuRenderer = renderer = new BaseMenuRenderer();
					return renderer;
				}
				return renderer;
			}
		}

		#endregion
	}
}
