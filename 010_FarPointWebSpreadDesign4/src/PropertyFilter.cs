/*
 * Hides, redirects and decorates the designer properties of chosen types by plugging a custom
 * TypeDescriptionProvider into System.ComponentModel. Callers first register per-type rules
 * through AddFilter, SetShadow, AddAttributeFilter and SetPropertyIcon, which all write into one
 * shared static map of TypeFilterInfo, then call Load to attach the single provider instance to
 * every type in that map. TypeDescriptor then asks GetTypeDescriptor, which hands out a cached
 * FpDesignTypeDescriptor whose property lists drop hidden names and wrap shadowed, iconed or
 * editor-filtered properties in FpDesignPropertyDescriptor. Shadowed properties keep edited values
 * in a side store keyed by a weak reference to the owning object, and ApplyShadows later writes
 * those values onto the owner or a related target. Unload detaches the provider, and Clear also
 * empties every static map and cache.
 */
using System.Collections.Generic;
using System;

using System.Web.UI;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Reflection;

using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Provider that TypeDescriptor consults for the registered types once Load has run; for a type
    /// without a TypeFilterInfo it passes the request to its parent provider.
    /// </summary>
    internal sealed class PropertyFilter : TypeDescriptionProvider
    {
        /// <summary>
        /// Holds at most one descriptor per Type, and nothing removes entries except Clear.
        /// </summary>
        private static readonly Dictionary<Type, ICustomTypeDescriptor> s_typeCache = new Dictionary<Type, ICustomTypeDescriptor>();

        /// <summary>
        /// Two instances that compare equal share one descriptor, and with it the _obj of whichever
        /// was looked up first, which GetPropertyOwner and GetComponentName then report.
        /// </summary>
        private static readonly Dictionary<object, ICustomTypeDescriptor> s_instanceCache = new Dictionary<object, ICustomTypeDescriptor>();

        /// <summary>
        /// Registration map from Type to its rules: the Add and Set methods fill it, Load and
        /// Unload walk its keys, and CreateTypeDescriptor reads it.
        /// </summary>
        private static readonly Dictionary<Type, TypeFilterInfo> s_filter = new Dictionary<Type, TypeFilterInfo>();

        /// <summary>
        /// Single provider shared by Load, Unload and every descriptor's remove/add pairs;
        /// RemoveProvider only undoes a registration made with this same object.
        /// </summary>
        private static PropertyFilter s_instance;

        /// <summary>
        /// Chains to whichever provider is registered for object when the instance is built, so
        /// base.GetTypeDescriptor yields the ordinary descriptor for types this class does not
        /// filter.
        /// </summary>
        private PropertyFilter()
            : base(TypeDescriptor.GetProvider(typeof(object)))
        {
        }

        /// <summary>
        /// Created lazily on first use; after Clear resets it, the next Load, Unload or descriptor
        /// query builds a fresh provider.
        /// </summary>
        private static PropertyFilter Instance
        {
            get
            {
                if (null == s_instance)
                {
                    s_instance = new PropertyFilter();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Returns the live static map, not a copy, so changes made through it are seen by the next
        /// Load and by descriptors created afterwards.
        /// </summary>
        public static IDictionary<Type, TypeFilterInfo> Filters
        {
            get
            {
                return s_filter;
            }
        }

        /// <summary>
        /// Returns null when objectType has no registered rules, which makes GetTypeDescriptor fall
        /// back to the parent provider. The lookup is by exact Type key, so a subclass of a
        /// registered type gets no filter here.
        /// </summary>
        private static ICustomTypeDescriptor CreateTypeDescriptor(Type objectType, object instance)
        {
            TypeFilterInfo filter;
            if (s_filter.TryGetValue(objectType, out filter))
            {
                return new FpDesignTypeDescriptor(objectType, instance, filter);
            }
            return null;
        }

        /// <summary>
        /// Descriptors are cached per type when there is no instance, and per instance otherwise.
        /// The parent provider's descriptor is cached when objectType has no filter. A filter changed after the first
        /// lookup therefore takes effect only after Clear. The instance cache is keyed by the
        /// instance's Equals and GetHashCode and holds its keys strongly until Clear.
        /// </summary>
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            ICustomTypeDescriptor descriptor;
            if (null == instance)
            {
                // Type-level queries are keyed by objectType alone, so every such query for one
                // type gets the same descriptor object together with its property caches.
                if (!s_typeCache.TryGetValue(objectType, out descriptor))
                {
                    descriptor = CreateTypeDescriptor(objectType, instance) ?? base.GetTypeDescriptor(objectType, instance);
                    s_typeCache.Add(objectType, descriptor);
                }
            }
            else
            {
                if (!s_instanceCache.TryGetValue(instance, out descriptor))
                {
                    // Each distinct instance gets its own FpDesignTypeDescriptor and therefore its
                    // own property caches, built on first request.
                    descriptor = CreateTypeDescriptor(objectType, instance) ?? base.GetTypeDescriptor(objectType, instance);
                    s_instanceCache.Add(instance, descriptor);
                }
            }
            return descriptor;
        }

        /// <summary>
        /// Records property names to hide from filtered property lists, creating the type's rule
        /// set on first use. Names already present are skipped: AddFilter(t, "A", "B") followed by
        /// AddFilter(t, "B", "C") leaves A, B and C.
        /// </summary>
        public static void AddFilter(Type type, params string[] filter)
        {
            TypeFilterInfo filterInfo;
            if (!s_filter.TryGetValue(type, out filterInfo))
            {
                filterInfo = new TypeFilterInfo();
                s_filter[type] = filterInfo;
            }
            foreach (var op in filter)
            {
                if (!filterInfo.PropertyFilterInfo.PropertyNames.Contains(op))
                {
                    filterInfo.PropertyFilterInfo.PropertyNames.Add(op);
                }
            }
        }

        /// <summary>
        /// Marks properties whose edits go to the shadow store instead of the component; the
        /// descriptor later wraps each marked name with RedirectTarget set. A repeated name is
        /// added once.
        /// </summary>
        public static void SetShadow(Type type, params string[] shadows)
        {
            TypeFilterInfo filterInfo;
            if (!s_filter.TryGetValue(type, out filterInfo))
            {
                filterInfo = new TypeFilterInfo();
                s_filter[type] = filterInfo;
            }
            foreach (var op in shadows)
            {
                if (!filterInfo.ShadowPropertyInfo.PropertyNames.Contains(op))
                {
                    filterInfo.ShadowPropertyInfo.PropertyNames.Add(op);
                }
            }
        }

        /// <summary>
        /// Lists editor type names to strip from one property. The indexer creates and stores the
        /// property's list when it is missing, so items are appended straight into the stored list.
        /// Entries are compared as exact strings with EditorAttribute.EditorTypeName and with an
        /// editor's assembly-qualified type name.
        /// </summary>
        public static void AddAttributeFilter(Type type, string propertyName, params string[] filter)
        {
            TypeFilterInfo filterInfo;
            if (!s_filter.TryGetValue(type, out filterInfo))
            {
                filterInfo = new TypeFilterInfo();
                s_filter[type] = filterInfo;
            }
            var list = filterInfo.PropertyAttributeFilterInfo[propertyName];
            foreach (var op in filter)
            {
                if (!list.Contains(op))
                {
                    list.Add(op);
                }
            }
        }

        /// <summary>
        /// Sets the icon and tooltip for one property of type; a second call for the same name
        /// overwrites both values, null included.
        /// </summary>
        public static void SetPropertyIcon(Type type, string propertyName, Image icon, string tooltip)
        {
            TypeFilterInfo filterInfo;
            if (!s_filter.TryGetValue(type, out filterInfo))
            {
                filterInfo = new TypeFilterInfo();
                s_filter[type] = filterInfo;
            }
            PropertyIconInfo.PropertyIcon iconInfo;
            if (!filterInfo.PropertyIconInfo.PropertyIcons.TryGetValue(propertyName, out iconInfo))
            {
                iconInfo = new PropertyIconInfo.PropertyIcon();
                filterInfo.PropertyIconInfo.PropertyIcons.Add(propertyName, iconInfo);
            }
            iconInfo.Icon = icon;
            iconInfo.Tooltip = tooltip;
        }

        /// <summary>
        /// Pushes stored shadow values onto real objects: for every shadow entry whose owner is
        /// still alive, each recorded property is written to Target when a relation exists, else to
        /// the owner itself.
        /// </summary>
        public static void ApplyShadows()
        {
            foreach (var filterInfo in s_filter.Values)
            {
                foreach (var shadow in filterInfo.ShadowPropertyInfo.Shadows)
                {
                    // Entries whose owner was collected are skipped here but stay in the list;
                    // SetValue prunes them.
                    if (null != shadow.Owner)
                    {
                        foreach (var entry in shadow.Properties)
                        {
                            object target = shadow.Target ?? shadow.Owner;
                            // Lookup is by name on the runtime type through reflection, so a name
                            // with no matching public property there is skipped.
                            var prop = target.GetType().GetProperty(entry.Key);
                            if (null != prop)
                            {
                                // An exception while writing one entry is swallowed, so the
                                // remaining entries and shadows are still applied.
                                try
                                {
                                    // A writable property gets the stored object assigned. A
                                    // read-only one instead has each descriptor-visible property
                                    // copied from the stored object into the object the property
                                    // currently returns, so the stored value serves as a template.
                                    if (prop.CanWrite)
                                    {
                                        prop.SetValue(target, entry.Value, null);
                                    }
                                    else
                                    {
                                        var to = prop.GetValue(target, null);
                                        foreach (PropertyDescriptor rp in TypeDescriptor.GetProperties(to))
                                        {
                                            var value = rp.GetValue(entry.Value);
                                            rp.SetValue(to, value);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers the shared provider for each type present in the map at this moment; types
        /// added by later Add or Set calls are not covered until Load runs again.
        /// </summary>
        public static void Load()
        {
            foreach (var type in s_filter.Keys)
            {
                TypeDescriptor.AddProvider(Instance, type);
            }
        }

        /// <summary>
        /// Detaches the provider from the types currently in the map, so it must run before the map
        /// changes to match what Load attached.
        /// </summary>
        public static void Unload()
        {
            foreach (var type in s_filter.Keys)
            {
                TypeDescriptor.RemoveProvider(Instance, type);
            }
        }

        /// <summary>
        /// Order matters: Unload needs both the current Instance and the filter keys, so it runs
        /// before s_instance is reset and s_filter is emptied. Emptying both caches drops every
        /// descriptor, so rules registered afterwards take effect on the next lookup.
        /// </summary>
        public static void Clear()
        {
            Unload();
            s_instance = null;
            s_filter.Clear();
            s_instanceCache.Clear();
            s_typeCache.Clear();
        }

        /// <summary>
        /// Descriptor handed out by the provider for one type or one instance. Every query to
        /// TypeDescriptor is made after removing the provider from _type and re-adding it
        /// afterwards, so the call reaches the underlying descriptor instead of coming back into
        /// this one. Most results are then kept in the fields below for the descriptor's lifetime.
        /// </summary>
        private sealed class FpDesignTypeDescriptor : ICustomTypeDescriptor
        {
            /// <summary>
            /// Owner reported by GetPropertyOwner and used for the component name; null for
            /// descriptors created without an instance.
            /// </summary>
            private readonly object _obj;
            private readonly Type _type;
            private readonly TypeFilterInfo _filter;

            private System.ComponentModel.AttributeCollection _attrCache;
            private EventDescriptorCollection _eventCache;
            private TypeConverter _converterCache;
            private PropertyDescriptorCollection _propCache;
            /// <summary>
            /// Result of the last attribute-filtered query, reused only while the attributes passed
            /// match _filteredPropAttrs.
            /// </summary>
            private PropertyDescriptorCollection _filteredPropCache;
            private Attribute[] _filteredPropAttrs;
            private PropertyDescriptor _defaultPropCahce;
            /// <summary>
            /// Editors found per editor base type; a null result is stored too, so a missing editor
            /// is not searched for again.
            /// </summary>
            private readonly Dictionary<Type, object> _editorCache = new Dictionary<Type, object>();

            public FpDesignTypeDescriptor(Type type, object instance, TypeFilterInfo filter)
            {
                _type = type;
                _obj = instance;
                _filter = filter;
            }

            /// <summary>
            /// Decides whether the cached filtered list can be reused: true for the same array, or
            /// for equal-length arrays whose attributes are Equal position by position. Order
            /// counts and null only matches null: [Browsable(true)] against a new [Browsable(true)]
            /// array matches, [A, B] against [B, A] does not, and null against an empty array does
            /// not.
            /// </summary>
            private static bool SameAttributes(Attribute[] a, Attribute[] b)
            {
                if (a == b)
                {
                    return true;
                }
                if (null == a || null == b || a.Length != b.Length)
                {
                    return false;
                }
                for (int i = 0; i < a.Length; i++)
                {
                    if (!object.Equals(a[i], b[i]))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Starts from TypeDescriptor's attribute-filtered list, drops names registered through
            /// AddFilter, and replaces each kept entry by its wrapper from the unfiltered list, so
            /// shadow and icon behaviour carry over.
            /// </summary>
            private PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Filled first so that kept names can be matched by name to their wrapped
                // descriptors.
                if (null == _propCache)
                {
                    _propCache = GetProperties();
                }
                var pdc = TypeDescriptor.GetProperties(_type, attributes);
                ArrayList props = new ArrayList(pdc);
                for (int index = 0; index < props.Count; index++)
                {
                    var pd = (PropertyDescriptor)props[index];
                    if (_filter.PropertyFilterInfo.PropertyNames.Contains(pd.Name))
                    {
                        // index-- keeps the loop on the element that slid into the removed slot.
                        props.RemoveAt(index--);
                        continue;
                    }
                    else
                    {
                        // Null when the unfiltered list holds a plain descriptor for this name,
                        // which means it has neither a shadow nor an icon.
                        FpDesignPropertyDescriptor fpd = _propCache[pd.Name] as FpDesignPropertyDescriptor;
                        // The indexer stores an empty list for names with no editor filter, so
                        // Count is 0 for them.
                        var attrFilter = _filter.PropertyAttributeFilterInfo[pd.Name];
                        if (attrFilter.Count > 0)
                        {
                            if (null == fpd)
                            {
                                fpd = new FpDesignPropertyDescriptor(pd);
                            }
                            // When fpd came from _propCache, this assignment changes that same
                            // shared object, so the unfiltered list carries the editor filter too.
                            fpd.AttributeFilter = attrFilter;
                        }
                        if (null != fpd)
                        {
                            props[index] = fpd;
                        }
                    }
                }
                var propArray = new PropertyDescriptor[props.Count];
                props.CopyTo(propArray);
                // The second argument makes the returned collection read-only.
                return new PropertyDescriptorCollection(propArray, true);
            }

            /// <summary>
            /// Builds the unfiltered list: every property of _type is kept, and only names
            /// registered by SetShadow or SetPropertyIcon are swapped for a wrapper. A name with
            /// both rules gets one wrapper carrying both, for example RedirectTarget true together
            /// with Icon set.
            /// </summary>
            private PropertyDescriptorCollection GetProperties()
            {
                var pdc = TypeDescriptor.GetProperties(_type);
                ArrayList props = new ArrayList(pdc);
                for (int index = 0; index < props.Count; index++)
                {
                    FpDesignPropertyDescriptor pd = null;
                    var subject = (PropertyDescriptor)props[index];
                    var props0 = _filter.ShadowPropertyInfo.PropertyNames;
                    if (props0.Contains(subject.Name))
                    {
                        pd = new FpDesignPropertyDescriptor(subject);
                        // All shadowed descriptors of the type share this one ShadowPropertyInfo,
                        // which keeps values apart per owner object.
                        pd.Info = _filter.ShadowPropertyInfo;
                        pd.RedirectTarget = true;
                    }

                    PropertyIconInfo.PropertyIcon iconInfo;
                    if (_filter.PropertyIconInfo.PropertyIcons.TryGetValue(subject.Name, out iconInfo))
                    {
                        if (null == pd)
                        {
                            pd = new FpDesignPropertyDescriptor(subject);
                        }
                        pd.Icon = iconInfo.Icon;
                        pd.Tooltip = iconInfo.Tooltip;
                    }

                    if (null != pd)
                    {
                        props[index] = pd;
                    }
                }
                var propArray = new PropertyDescriptor[props.Count];
                props.CopyTo(propArray);
                return new PropertyDescriptorCollection(propArray, true);
            }

            #region ICustomTypeDescriptor Members

            /// <summary>
            /// Attributes come from the provider chain without this provider, so these rules never
            /// change class attributes.
            /// </summary>
            System.ComponentModel.AttributeCollection ICustomTypeDescriptor.GetAttributes()
            {
                if (null == _attrCache)
                {
                    TypeDescriptor.RemoveProvider(Instance, _type);
                    _attrCache = TypeDescriptor.GetAttributes(_type);
                    TypeDescriptor.AddProvider(Instance, _type);
                }
                return _attrCache;
            }

            string ICustomTypeDescriptor.GetClassName()
            {
                return _type.FullName;
            }

            /// <summary>
            /// Prefers a nested site's full name over the plain site name; null for unsited
            /// components, for non-components and for type-level descriptors.
            /// </summary>
            string ICustomTypeDescriptor.GetComponentName()
            {
                var component = _obj as IComponent;
                if (null != component)
                {
                    var site = component.Site;
                    if (null != site)
                    {
                        var ns = site as INestedSite;
                        if (null != ns)
                        {
                            return ns.FullName;
                        }
                        return site.Name;
                    }
                }
                return null;
            }

            TypeConverter ICustomTypeDescriptor.GetConverter()
            {
                if (null == _converterCache)
                {
                    TypeDescriptor.RemoveProvider(Instance, _type);
                    _converterCache = TypeDescriptor.GetConverter(_type);
                    TypeDescriptor.AddProvider(Instance, _type);
                }
                return _converterCache;
            }

            /// <summary>
            /// Not cached: each call repeats the remove, query and add cycle.
            /// </summary>
            EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
            {
                TypeDescriptor.RemoveProvider(Instance, _type);
                var evt = TypeDescriptor.GetDefaultEvent(_type);
                TypeDescriptor.AddProvider(Instance, _type);
                return evt;
            }

            PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
            {
                if (null == _defaultPropCahce)
                {
                    TypeDescriptor.RemoveProvider(Instance, _type);
                    _defaultPropCahce = TypeDescriptor.GetDefaultProperty(_type);
                    TypeDescriptor.AddProvider(Instance, _type);
                }
                return _defaultPropCahce;
            }

            object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
            {
                object editor;
                if (!_editorCache.TryGetValue(editorBaseType, out editor))
                {
                    TypeDescriptor.RemoveProvider(Instance, _type);
                    editor = TypeDescriptor.GetEditor(_type, editorBaseType);
                    TypeDescriptor.AddProvider(Instance, _type);
                    _editorCache.Add(editorBaseType, editor);
                }
                return editor;
            }

            /// <summary>
            /// Unlike the parameterless overload, the result is not cached, so every call
            /// re-registers the provider.
            /// </summary>
            EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
            {
                TypeDescriptor.RemoveProvider(Instance, _type);
                var evt = TypeDescriptor.GetEvents(_type, attributes);
                TypeDescriptor.AddProvider(Instance, _type);
                return evt;
            }

            EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
            {
                if (null == _eventCache)
                {
                    TypeDescriptor.RemoveProvider(Instance, _type);
                    _eventCache = TypeDescriptor.GetEvents(_type);
                    TypeDescriptor.AddProvider(Instance, _type);
                }
                return _eventCache;
            }

            /// <summary>
            /// A different attribute array, judged by SameAttributes, replaces the cached list, so
            /// alternating between two arrays rebuilds the list each time.
            /// </summary>
            PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
            {
                if (null == _filteredPropCache || !SameAttributes(_filteredPropAttrs, attributes))
                {
                    TypeDescriptor.RemoveProvider(Instance, _type);
                    // Both private GetProperties overloads query TypeDescriptor for _type, so they
                    // must only run inside this remove/add pair. The result is kept and returned
                    // for later calls with the same attributes.
                    _filteredPropCache = GetProperties(attributes);
                    _filteredPropAttrs = attributes;
                    TypeDescriptor.AddProvider(Instance, _type);
                }
                return _filteredPropCache;
            }

            PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
            {
                // _propCache may already be filled by the attribute overload, in which case this
                // returns that list without touching the provider.
                if (null == _propCache)
                {
                    TypeDescriptor.RemoveProvider(Instance, _type);
                    _propCache = GetProperties();
                    TypeDescriptor.AddProvider(Instance, _type);
                }
                return _propCache;
            }

            object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
            {
                return _obj;
            }

            #endregion

        }

        /// <summary>
        /// Wraps a real property descriptor, delegating type, read-only, reset and serialization
        /// questions to it while optionally redirecting values to a shadow store, hiding chosen
        /// editors and carrying an icon and tooltip.
        /// </summary>
        internal class FpDesignPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor _pd;
            private ShadowPropertyInfo _info;
            private bool _redirectTarget;
            private List<string> _attrFilter;
            private Image _icon;
            private string _tooltip;

            /// <summary>
            /// base(pd) copies the wrapped descriptor's name and attributes; those attributes feed
            /// CreateAttributeCollection.
            /// </summary>
            public FpDesignPropertyDescriptor(PropertyDescriptor pd)
                : base(pd)
            {
                _pd = pd;
            }

            public Image Icon
            {
                get { return _icon; }
                set { _icon = value; }
            }

            public string Tooltip
            {
                get { return _tooltip; }
                set { _tooltip = value; }
            }

            public ShadowPropertyInfo Info
            {
                get { return _info; }
                set { _info = value; }
            }
            public bool RedirectTarget
            {
                get { return _redirectTarget; }
                set { _redirectTarget = value; }
            }
            /// <summary>
            /// Null when no editor filter applies; otherwise the same list object stored in
            /// PropertyAttributeFilterInfo.
            /// </summary>
            public List<string> AttributeFilter
            {
                get { return _attrFilter; }
                set { _attrFilter = value; }
            }
            public override Type ComponentType
            {
                get { return _pd.ComponentType; }
            }
            public override bool IsReadOnly
            {
                get { return _pd.IsReadOnly; }
            }
            public override Type PropertyType
            {
                get { return _pd.PropertyType; }
            }
            /// <summary>
            /// Removes EditorAttribute entries whose EditorTypeName is listed and passes other
            /// attributes through. With AttributeFilter holding one name, the attributes [Category,
            /// Editor(that name)] become just [Category].
            /// </summary>
            protected override System.ComponentModel.AttributeCollection CreateAttributeCollection()
            {
                var attrs = new List<Attribute>(AttributeArray);
                for (int index = 0; index < attrs.Count; index++)
                {
                    var editor = attrs[index] as System.ComponentModel.EditorAttribute;
                    if (null != editor && null != AttributeFilter && AttributeFilter.Contains(editor.EditorTypeName))
                    {
                        attrs.RemoveAt(index--);
                    }
                }
                return new System.ComponentModel.AttributeCollection(attrs.ToArray());
            }
            public override bool CanResetValue(object component)
            {
                return _pd.CanResetValue(component);
            }
            /// <summary>
            /// With redirection on, a stored shadow value wins whenever one exists for this
            /// component, even a stored null; Missing.Value means nothing was stored and falls back
            /// to the real property.
            /// </summary>
            public override object GetValue(object component)
            {
                if (_redirectTarget)
                {
                    var value = _info.GetValue(component, _pd.Name);
                    if (value != Missing.Value)
                    {
                        return value;
                    }
                }
                return _pd.GetValue(component); 
            }
            /// <summary>
            /// Redirected writes do not reach the real property; they stay in the shadow store
            /// until ApplyShadows copies them over.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                if (_redirectTarget)
                {
                    var spread = component as RalraNo;
                    // oldValue is read before storing, so it is the previous shadow value or, when
                    // none exists, the real property's value, and it is passed to the change
                    // service afterwards.
                    if (null != spread && null != spread.Site && _pd.Name == "EnableAjaxCall")
                    {
                        object oldValue = GetValue(component);
                        _info.SetValue(component, _pd.Name, value);
                        var cs = spread.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                        // Without a change service the value has still been stored by the line
                        // above, and the method ends.
                        if (null != cs)
                        {
                            cs.OnComponentChanged(spread, this, oldValue, value);
                            return;
                        }
                    }
                    else
                    {
                        _info.SetValue(component, _pd.Name, value);
                        return;
                    }
                }
                else
                {
                    _pd.SetValue(component, value);
                }
            }
            /// <summary>
            /// Reset and ShouldSerializeValue act on the real property and ignore any shadow value.
            /// </summary>
            public override void ResetValue(object component)
            {
                _pd.ResetValue(component);
            }
            public override bool ShouldSerializeValue(object component)
            {
                return _pd.ShouldSerializeValue(component);
            }
            /// <summary>
            /// Returns null in place of the wrapped editor when the editor's runtime type has a
            /// listed assembly-qualified name.
            /// </summary>
            public override object GetEditor(Type editorBaseType)
            {
                object editor = _pd.GetEditor(editorBaseType);
                if (null != editor && null != AttributeFilter && AttributeFilter.Contains(editor.GetType().AssemblyQualifiedName))
                {
                    return null;
                }
                return editor;
            }
        }

        /// <summary>
        /// Names of properties dropped from filtered property lists; the list is created on first
        /// access.
        /// </summary>
        internal class PropertyFilterInfo
        {
            private List<string> _propNames;


            public List<string> PropertyNames
            {
                get
                {
                    if (null == _propNames)
                    {
                        _propNames = new List<string>();
                    }
                    return _propNames;
                }
            }
        }

        /// <summary>
        /// Shadow rules for one type: the property names that are redirected, plus one
        /// ShadowObjectInfo per owner object holding the values set through the descriptors.
        /// </summary>
        internal class ShadowPropertyInfo
        {
            private readonly List<ShadowObjectInfo> _shadows = new List<ShadowObjectInfo>();
            private List<string> _propNames;

            public List<string> PropertyNames
            {
                get
                {
                    if (null == _propNames)
                    {
                        _propNames = new List<string>();
                    }
                    return _propNames;
                }
            }

            public IList<ShadowObjectInfo> Shadows
            {
                get
                {
                    return _shadows;
                }
            }

            /// <summary>
            /// Makes ApplyShadows write src's values to dest, creating src's entry if missing;
            /// calling it again for the same src replaces the target. Owners are matched with
            /// object.Equals.
            /// </summary>
            public void CreateRelation(object src, object dest)
            {
                ShadowObjectInfo so = null;
                bool found = false;
                for (int index = 0; index < _shadows.Count; index++)
                {
                    so = _shadows[index];
                    if (object.Equals(so.Owner, src))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    so = new ShadowObjectInfo(src);
                    _shadows.Add(so);
                }
                so.Target = dest;
            }

            /// <summary>
            /// Clears the target of the first matching owner so ApplyShadows writes to the owner
            /// again; stored values stay, and no match does nothing.
            /// </summary>
            public void RemoveRelation(object obj)
            {
                for (int index = 0; index < _shadows.Count; index++)
                {
                    var so = _shadows[index];
                    if (object.Equals(so.Owner, obj))
                    {
                        so.Target = null;
                        break;
                    }
                }
            }

            /// <summary>
            /// Returns Missing.Value both when obj has no entry and when its entry lacks the name,
            /// so callers can tell nothing stored from a stored null.
            /// </summary>
            public object GetValue(object obj, string propertyName)
            {
                if (null == obj)
                {
                    throw new ArgumentNullException("obj");
                }

                foreach (var so in _shadows)
                {
                    if (object.Equals(so.Owner, obj))
                    {
                        object value;
                        if(so.Properties.TryGetValue(propertyName, out value))
                        {
                            return value;
                        }
                        else
                        {
                            return Missing.Value;
                        }
                    }
                }

                return Missing.Value;
            }

            /// <summary>
            /// Stores value for obj, reusing obj's entry or appending a new one, and prunes entries
            /// whose owner was collected while scanning. With shadows [dead, X] and obj Y, the dead
            /// entry is removed, X is passed over, and a new entry for Y is appended.
            /// </summary>
            public void SetValue(object obj, string propertyName, object value)
            {
                if (null == obj)
                {
                    throw new ArgumentNullException("obj");
                }

                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentNullException("propertyName");
                }
                
                ShadowObjectInfo so = null;
                bool found = false;
                for (int index = 0; index < _shadows.Count; index++)
                {
                    so = _shadows[index];
                    if (null == so.Owner)
                    {
                        // index-- revisits the slot that the next entry shifted into.
                        _shadows.RemoveAt(index--);
                        so = null;
                    }
                    else if (object.Equals(so.Owner, obj))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    so = new ShadowObjectInfo(obj);
                    _shadows.Add(so);
                }

                so.Properties[propertyName] = value;
            }

            /// <summary>
            /// Per-owner record: the owner is held weakly so stored shadow values do not keep it
            /// alive, while Target is held strongly.
            /// </summary>
            internal class ShadowObjectInfo
            {
                private readonly WeakReference _object;
                private object _targetObject;
                private Dictionary<string, object> _props;
                
                public ShadowObjectInfo(object obj)
                {
                    _object = new WeakReference(obj);
                }
                /// <summary>
                /// Returns null once the owner has been collected; SetValue uses that to prune and
                /// ApplyShadows to skip.
                /// </summary>
                public object Owner
                {
                    get
                    {
                        if (!_object.IsAlive)
                        {
                            return null;
                        }
                        return _object.Target;
                    }
                }
                public object Target
                {
                    get { return _targetObject; }
                    set { _targetObject = value; }
                }
                public Dictionary<string, object> Properties
                {
                    get
                    {
                        if (null == _props)
                        {
                            _props = new Dictionary<string, object>();
                        }
                        return _props;
                    }
                }
            }
        }

        /// <summary>
        /// Maps property names to lists of editor type names to suppress.
        /// </summary>
        internal class PropertyAttributeFilterInfo
        {
            private Dictionary<string, List<string>> _attrFilters;

            private Dictionary<string, List<string>> AttributeFilters
            {
                get
                {
                    if (null == _attrFilters)
                    {
                        _attrFilters = new Dictionary<string, List<string>>();
                    }
                    return _attrFilters;
                }
            }

            /// <summary>
            /// Never returns null: a missing name gets a new empty list that is stored, so reading
            /// it for every property, as GetProperties does, adds one entry per property name.
            /// </summary>
            public List<string> this[string name]
            {
                get
                {
                    List<string> list;
                    if (!AttributeFilters.TryGetValue(name, out list))
                    {
                        list = new List<string>();
                        AttributeFilters[name] = list;
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// Icon and tooltip per property name, applied to wrappers when the unfiltered list is
        /// built.
        /// </summary>
        internal class PropertyIconInfo
        {
            private Dictionary<string, PropertyIcon> _propIcons;

            public Dictionary<string, PropertyIcon> PropertyIcons
            {
                get
                {
                    if (null == _propIcons)
                    {
                        _propIcons = new Dictionary<string, PropertyIcon>();
                    }
                    return _propIcons;
                }
            }

            internal class PropertyIcon
            {
                private Image _icon;
                private string _tooltip;

                public Image Icon
                {
                    get { return _icon; }
                    set { _icon = value; }
                }

                public string Tooltip
                {
                    get { return _tooltip; }
                    set { _tooltip = value; }
                }
            }
        }

        /// <summary>
        /// All rules for one type; each part is created on first access, so readers never see null.
        /// </summary>
        internal class TypeFilterInfo
        {
            private PropertyFilterInfo _propFilterInfo;
            private ShadowPropertyInfo _shadowInfo;
            private PropertyAttributeFilterInfo _attrInfo;
            private PropertyIconInfo _iconInfo;

            public PropertyFilterInfo PropertyFilterInfo
            {
                get
                {
                    if (null == _propFilterInfo)
                    {
                        _propFilterInfo = new PropertyFilterInfo();
                    }
                    return _propFilterInfo;
                }
            }

            public ShadowPropertyInfo ShadowPropertyInfo
            {
                get
                {
                    if (null == _shadowInfo)
                    {
                        _shadowInfo = new ShadowPropertyInfo();
                    }
                    return _shadowInfo;
                }
            }

            public PropertyAttributeFilterInfo PropertyAttributeFilterInfo
            {
                get
                {
                    if (null == _attrInfo)
                    {
                        _attrInfo = new PropertyAttributeFilterInfo();
                    }
                    return _attrInfo;
                }
            }

            public PropertyIconInfo PropertyIconInfo
            {
                get
                {
                    if (null == _iconInfo)
                    {
                        _iconInfo = new PropertyIconInfo();
                    }
                    return _iconInfo;
                }
            }
        }
    }
}
