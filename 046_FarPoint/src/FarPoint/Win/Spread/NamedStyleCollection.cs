/*
 * Keeps an ordered list of named cell styles in a SparseArray2, with a Hashtable from name to list
 * position and, while a workbook backs the collection, a dictionary from name to the workbook's
 * style id. Add, Insert, the int indexer and RemoveAt keep the list and both maps in step, and
 * they attach or detach the collection's handlers on each style's Changed, Resolve and DecRef
 * events. Every change ends in OnChanged, which clears sheet style caches, bumps a static change
 * counter, raises Changed and repaints the active sheet view. The isEmpty flag chooses between a
 * workbook path, which registers each style with SetStyleInfo, and a plain path that only keeps
 * the list. Compose and FlattenStyle resolve a style by following Parent names through this
 * collection and then the built-in defaults, and binary and XML serialization save or rebuild the
 * list.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Text;
using GcSpreadWorkbook = GrapeCity.Spreadsheet.Win.SpreadWorkbook;
using GcWorkbook = GrapeCity.Spreadsheet.Workbook;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a NamedStyle collection for styling cells.
    /// </summary>
    [ TypeConverter(typeof(XmlSerializeSupportConverter)),
	Editor( typeof(FarPoint.Win.Spread.Design.NamedStyleCollectionEditor), typeof(System.Drawing.Design.UITypeEditor)),
	Serializable,
	DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.NamedStyleCollectionCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
    ]
    public class NamedStyleCollection : ICollection, IList, ICanSerializeXml, ISerializeSupport, ISerializable
    {
        /// <summary>
        /// GetDefaultUniqueIdentifier adds a counter to this prefix, so generated names run
        /// "Style1", "Style2" and so on.
        /// </summary>
        private static string DefaultNamePrefix = "Style";

        /// <summary>
        /// The built-in default styles.
        /// </summary>
        [NonSerialized]
        public static readonly DefaultStyleCollection DefaultStyles = new DefaultStyleCollection();

        /// <summary>
        /// This counter is static, so all instances share it. OnChanged bumps it on every change to
        /// any collection, and callers can compare two ChangeCount readings to see whether anything
        /// changed between them.
        /// </summary>
        private static long changeCount = 0L;

        #region SerializationInfo Properties

        /// <summary>
        /// This field is not written by binary serialization. The constructor, AttachWorkbook,
        /// RemapStyleIds and ReplaceWorkbook set it, and DetachWorkbook clears it.
        /// </summary>
        [NonSerialized]
        internal GcSpreadWorkbook workbook;
        /// <summary>
        /// True when no workbook backs the collection. It selects the branch taken in the int
        /// indexer setter, Add, Insert, RemoveAt and Clear. Only the constructor, ReplaceWorkbook
        /// and DetachWorkbook change it.
        /// </summary>
        private bool isEmpty;
        /// <summary>
        /// Holds the styles at positions 0 to Count-1, where Count is PopulatedEnd. It stays null
        /// until the first Add or Insert, and Clear sets it back to null.
        /// </summary>
        private SparseArray2 styles;
        /// <summary>
        /// Only GetNameIndex reads this, as a second place to look up a style id.
        /// </summary>
        private NamedStyleCollection parent;
        private const int CurrentSaveVersion = 1;
        /// <summary>
        /// GetObjectData writes this version first, and the deserializing constructor only reads
        /// the named fields when the stored version is 1 or more.
        /// </summary>
        private int m_saveVersion = CurrentSaveVersion;
        /// <summary>
        /// Compose reuses this as scratch space, so a Compose call allocates no temporary.
        /// ComposeStyle resets it at the start of each call.
        /// </summary>
        private StyleInfo sourceInfo = new StyleInfo();
        /// <summary>
        /// Maps a style name to its position in styles. RemoveAt rebuilds it after positions shift,
        /// and item_Changed rebuilds it when a style's name is missing from it.
        /// </summary>
        private Hashtable nameLookup = new Hashtable();

        /// <summary>
        /// Maps a style name to the workbook style id that SetStyleInfo returned. Entries exist
        /// only for styles registered with a workbook, and the map is not serialized.
        /// </summary>
        [NonSerialized]
        internal Dictionary<string, int> indexByName = new Dictionary<string, int>();

        /// <summary>
        /// Used during deserialization: Preprocess ignores the object it is given and returns a
        /// new, empty collection bound to the workbook passed to the constructor.
        /// </summary>
        internal class NamedStyleCollectionInjector : IDeserializeInjector
        {
            private SpreadWorkbookImpl w;

            public NamedStyleCollectionInjector(SpreadWorkbookImpl w)
            {
                this.w = w;
            }

            #region IDeserializeInjector Members

            public object Preprocess(object e)
            {
                return new NamedStyleCollection(w);
            }

            #endregion
        }

        /// <summary>
        /// Binary deserialization first reads the versioned keys written by GetObjectData. If the
        /// version key is missing, the SerializationException falls back to older key names: short
        /// names when the stored type is this class, then nested-type names with the namespace, and
        /// finally without it. Each Hashtable gets its OnDeserialization call before it is stored,
        /// so its buckets are rebuilt and lookups work at once.
        /// </summary>
        protected NamedStyleCollection(SerializationInfo info, StreamingContext context)
        {
            try
            {
                int version = info.GetInt32("NamedStyleCollection_saveVersion");
                // When the version is below 1, nothing is restored, styles stays null and Count is
                // 0.
                if (version >= 1)
                {
                    Hashtable endValue = (Hashtable)info.GetValue("nameIndexLookupTable", typeof(Hashtable));
                    endValue.OnDeserialization(this);
                    nameLookup = endValue;
                    styles = (SparseArray2)info.GetValue("styles", typeof(SparseArray2));
                }
            }
            catch (SerializationException)
            {
                // This runs when the stored data has no version key, so the older short key names
                // are used.
                if (info.ObjectType == typeof(NamedStyleCollection))
                {
                    Hashtable value = (Hashtable)info.GetValue("e", typeof(Hashtable));
                    value.OnDeserialization(this);
                    nameLookup = value;
                    styles = (SparseArray2)info.GetValue("a", typeof(SparseArray2));
                }
                else
                {
                    // For other stored types, the names qualified with the namespace are tried
                    // first.
                    try
                    {
                        Hashtable value = (Hashtable)info.GetValue("FarPoint.Win.Spread.NamedStyleCollection+e", typeof(Hashtable));
                        value.OnDeserialization(this);
                        nameLookup = value;
                        styles = (SparseArray2)info.GetValue("FarPoint.Win.Spread.NamedStyleCollection+a", typeof(SparseArray2));
                    }
                    catch (SerializationException)
                    {
                        // If the qualified names are not present either, the names without the
                        // namespace are the last attempt. A failure here leaves the constructor.
                        Hashtable value = (Hashtable)info.GetValue("NamedStyleCollection+e", typeof(Hashtable));
                        value.OnDeserialization(this);
                        nameLookup = value;
                        styles = (SparseArray2)info.GetValue("NamedStyleCollection+a", typeof(SparseArray2));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the version and then the name table and style array under the same keys that the
        /// first branch of the deserializing constructor reads.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("NamedStyleCollection_saveVersion", m_saveVersion);
            if (m_saveVersion >= 1)
            {
                info.AddValue("nameIndexLookupTable", nameLookup);
                info.AddValue("styles", styles);
            }
        }

        /// <summary>
        /// Read only by GetNameIndex when a name has no id in this collection.
        /// </summary>
        internal NamedStyleCollection Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        #endregion

        /// <summary>
        /// Creates a new instance of the NamedStyleCollection class.
        /// </summary>
        public NamedStyleCollection()
            :this(null)
        {
        }

        /// <summary>
        /// A null book makes the collection plain (isEmpty true) and Count 0. The Clear calls and
        /// the null assignment act on freshly initialized fields.
        /// </summary>
        internal NamedStyleCollection(GcSpreadWorkbook book)
        {
            this.workbook = book;
            this.isEmpty = book == null;
            indexByName.Clear();
            styles = null;
            nameLookup.Clear();
        }

        #region ICanSerializeXml

        /// <summary>
        /// Serializes the current object to an XML node.
        /// </summary>
        /// <param name="w">XML writer node.</param>
        /// <returns>True, if was successful; otherwise, false.</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Each style is cloned, and the clone is written as a "NamedStyle" element, so the
            // stored instance is not touched during writing. The method returns true whatever the
            // loop does.
            foreach (NamedStyle ns in this)
            {
                NamedStyle ns1 = (NamedStyle)ns.Clone();
                // very IMPORTANT !!! : Do not do any changes after this.
                // Any change in the sequence of operations in this method can affect styles of spreadsheet in EE designers  
                Serializer.SerializeObject(ns1, "NamedStyle", w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            return true;
        }

        /// <summary>
        /// Deserializes the current object from an XML node.
        /// </summary>
        /// <param name="r">XML reader node.</param>
        /// <returns>True, if was successful; otherwise, false.</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // After CreateObjectInstanceAndDeserialize reads a NamedStyle element, first becomes
            // false. The next pass then examines the node the reader already sits on without
            // calling Read, and sets first back to true. The loop ends only when Read returns
            // false.
            bool first = true;

            // A self-closing element holds no styles, so nothing is read or added.
            if (r.IsEmptyElement) return true;
            while (true)
            {
                if (first)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    first = true;
                }
                System.Xml.XmlNodeType nodeType = r.NodeType;
                if (nodeType == System.Xml.XmlNodeType.Element)
                {
                    if (r.Name.Equals("NamedStyle"))
                    {
                        NamedStyle ns = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(NamedStyle));
                        if (ns != null)
                        {
                            // Add replaces any style already in this collection with the same
                            // name, so a repeated name in the XML keeps its last occurrence.
                            this.Add(ns);
                        }
                        first = false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Gets whether the object can be serialized and deserialized XML.
        /// </summary>
        /// <returns>True, if the object can be deserialized and serialized XML; otherwise, false.</returns>
        public bool CanSerializeXml
        {
            // Returns false at the first style that cannot be written as XML, and true for an
            // empty collection.
            get
            {
                foreach (NamedStyle ns in this)
                {
                    if (!ns.CanSerializeXml)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion
        #region Default StyleComposer
        internal static void IncrementChangeCount()
        {
            changeCount++;
        }
        internal static long ChangeCount
        {
            get
            {
                return changeCount;
            }
        }
        /// <summary>
        /// Merges all of the attributes of a specified style into a destination style.
        /// </summary>
        /// <param name="nameOrStyle">Specifies a <see cref="StyleInfo"/>  instance or a string identifying the style.</param>
        /// <param name="destInfo">The result will store to this object.</param>
        /// <returns>Returns an instance of <see cref="StyleInfo"/> that contains the result of merging the source and destination styles.</returns>
        public StyleInfo Compose(object nameOrStyle, StyleInfo destInfo)
        {
            // Goes through the shared sourceInfo scratch object. To use separate scratch space,
            // call ComposeStyle directly.
            return ComposeStyle(nameOrStyle, destInfo, sourceInfo);
        }
        /// <summary>
        /// When destInfo is null, a new StyleInfo is created first, so even the early return for an
        /// argument that is neither a string nor a StyleInfo gives a non-null result. The scratch
        /// is reset and composed from the style, then merged with each ancestor found through
        /// Parent. For example, style "B" with Parent "A", and "A" with an empty Parent: scratch
        /// gets B, then A, then Find("") returns null and the loop stops.
        /// </summary>
        internal StyleInfo ComposeStyle(object nameOrStyle, StyleInfo destInfo, StyleInfo scratch)
        {
            if (destInfo == null) destInfo = new StyleInfo();

            StyleInfo s = null;
            if (nameOrStyle is string)
            {
                s = Find((string)nameOrStyle);
            }
            else if (nameOrStyle is StyleInfo)
            {
                s = (StyleInfo)nameOrStyle;
            }
            else
            {
                return destInfo;
            }
            StyleInfo def = null;
            scratch.Reset();
            scratch.Compose(s);
            if (s != null)
            {
                def = Find(s.Parent);
            }
            while (def != null)
            {
                scratch.Merge(def);
                def = Find(def.Parent);
            }
            destInfo.Compose(scratch);
            return destInfo;
        }

        /// <summary>
        /// Works like ComposeStyle but with the overlay calls ResetOverlayProperties,
        /// ApplySetValues and TryMergeFrom. It does not create destInfo when null. If a Parent name
        /// is not found, Find returns null, that null is passed to TryMergeFrom, and the loop ends
        /// on the next check.
        /// </summary>
        internal StyleInfo FlattenStyle(object nameOrStyle, StyleInfo destInfo, StyleInfo scratch)
        {
            StyleInfo s = null;
            if (nameOrStyle is string)
            {
                s = Find((string)nameOrStyle);
            }
            else if (nameOrStyle is StyleInfo)
            {
                s = (StyleInfo)nameOrStyle;
            }
            else
            {
                return destInfo;
            }
            scratch.ResetOverlayProperties();
            scratch.ApplySetValues(s);
            while (s != null && s.Parent.Length > 0)
            {
                s = Find(s.Parent);
                scratch.TryMergeFrom(s);
            }
            destInfo.ApplySetValues(scratch);
            return destInfo;
        }

        #endregion

        /// <summary>
        /// Finds a NamedStyle with specified name
        /// </summary>
        /// <param name="name">The name of NamedStyle to find.</param>
        /// <returns>The NamedStyle has the specified name.</returns>
        /// <remarks>
        /// This method will find style from user defined NamedStyleCollection and DefaultStyleCollection.
        /// </remarks>
        public virtual NamedStyle Find(string name)
        {
            // Same lookup as FindWithDefaults, without reporting whether the result came from the
            // built-in defaults.
            bool b;
            return FindWithDefaults(name, out b);
        }

        /// <summary>
        /// This collection is searched before DefaultStyles, so a user style hides a default of the
        /// same name. isDefault is true only when the match came from the defaults. A null or empty
        /// name returns null.
        /// </summary>
        internal NamedStyle FindWithDefaults(string name, out bool isDefault)
        {
            isDefault = false;
            if (name != null && name.Length > 0)
            {
                NamedStyle s = this[name];
                if (s == null)
                {
                    s = DefaultStyles.Find(name);
                    isDefault = s != null;
                }
                return s;
            }
            return null;
        }

        /// <summary>
        /// Tries "Style1", "Style2" and so on until Find returns null. Find also looks in the
        /// defaults, so names taken there are skipped too. With Style1 and Style2 present, the
        /// result is "Style3".
        /// </summary>
        private string GetDefaultUniqueIdentifier()
        {
            string s;
            int i = 1;
            do
            {
                s = DefaultNamePrefix + i.ToString();
                i++;
            }
            while (Find(s) != null);
            return s;
        }

        #region ICollection Members

        /// <summary>
        /// Gets the number of NamedStyles in the collection.
        /// </summary>
        public virtual int Count
        {
            // Count is the populated end of the sparse array, not its capacity (Length).
            get
            {
                if (styles == null) return 0;
                return styles.PopulatedEnd;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized (thread-safe).
        /// </summary>
        public virtual bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The explicit ICollection member and the public typed SyncRoot both return the collection
        /// itself.
        /// </summary>
        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        public virtual NamedStyleCollection SyncRoot
        {
            get
            {
                return this;
            }
        }


        /// <summary>
        /// Returns the result of Clone for each entry, not the stored instances.
        /// </summary>
        internal NamedStyle[] ToArray()
        {
            int nCount = Count;
            NamedStyle[] ns_arr = new NamedStyle[nCount];
            for (int i = 0; i < nCount; i++)
            {
                ns_arr[i] = ((NamedStyle)styles[i]).Clone() as NamedStyle;
            }
            return ns_arr;
        }

        /// <summary>
        /// Copies the entire collection to a array, using a specified index.
        /// </summary>
        /// <param name="namedStyles">The NamedStyle array.</param>
        /// <param name="index">The zero-based index of namedStyles at which copying begins.</param>
        public virtual void CopyTo(NamedStyle[] namedStyles, int index)
        {
            // Passes through to the Array overload, which does all the checks.
            CopyTo((Array)namedStyles, index);
        }

        /// <summary>
        /// Copies the entire collection to a array, using a specified index.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public virtual void CopyTo(Array array, int index)
        {
            // An empty collection returns before any check, so even a null array is accepted then.
            // The length check runs before the negative-index check. For example, with array
            // length 5, index 2 and 4 styles, 4 > 3 throws ArgumentException. With index -1 and 3
            // styles, 3 > 6 is false, so the IndexOutOfRangeException branch is reached.
            if (styles == null) return;
            if (array == null)
            {
                throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyArrayArgument"));
            }
            if (array.Rank != 1)
            {
                throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidArrayRank"), array.Rank.ToString()));
            }
            if (index >= array.Length || styles.PopulatedEnd > (array.Length - index))
            {
                throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InsufficientArrayLength"), array.Length.ToString(), (styles.PopulatedEnd + index).ToString()));
            }
            if (index < 0)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex4"), index.ToString()));
            }
            try
            {
                int nCount = styles.PopulatedEnd;
                for (int i = 0; i < nCount; i++)
                {
                    array.SetValue(styles[i], index + i);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region IList Members

        /// <summary>
        /// Gets a value indicating whether the collection has a fixed size.
        /// Returns False always.
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The untyped indexer delegates to the typed one and rejects any value that is not a
        /// NamedStyle with an ArgumentException.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                if (value is NamedStyle)
                {
                    this[index] = (NamedStyle)value;
                    return;
                }
                throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.NamedStyleRequired"), (value).GetType().ToString()));
            }
        }

        /// <summary>
        /// Looks only in this collection, not in DefaultStyles. Any exception during the lookup,
        /// such as a null key in the Hashtable, gives null.
        /// </summary>
        private NamedStyle this[string name]
        {
            get
            {
                try
                {
                    object i = nameLookup[name];

                    return i == null ? null : (NamedStyle)styles[(int)i];
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the workbook style id for a name, falling back to Parent's map. Int32.MinValue
        /// signals that neither map has the name.
        /// </summary>
        internal int GetNameIndex(string name)
        {
            int index;
            if (indexByName.TryGetValue(name, out index)) return index;
            if (this.Parent != null && this.Parent.indexByName.TryGetValue(name, out index)) return index;
            return Int32.MinValue;
        }

        /// <summary>
        /// Creates a 10-slot array when none exists, and grows by 10 only when index equals Length
        /// exactly. For example, Length 10 and index 10 gives 20. Callers must write at most one
        /// slot past the end.
        /// </summary>
        private void EnsureCapacity(ref SparseArray2 list, int index)
        {
            if (list == null) list = new SparseArray2(10);
            if (list.Length == index) list.Length += 10;
        }

        /// <summary>
        /// Returns or sets the NamedStyle of ArrayList with specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item.</param>
        public virtual NamedStyle this[int index]
        {
            // Only positions 0 to Count-1 are valid, and anything else throws
            // IndexOutOfRangeException.
            get
            {
                if (0 <= index && index < Count)
                {
                    return (NamedStyle)styles[index];
                }
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + index.ToString());
            }
            set
            {
                // A null value is refused before any state changes.
                if (value == null)
                {
                    throw new ArgumentNullException("value",SpreadResources.ResourceStrings2.GetString("RalraNo.NamedStyleCollectionCannotBeNull"));
                }
                if (0 <= index && index < Count)
                {
                    NamedStyle old = null;
                    if (!isEmpty)
                    {
                        // Workbook path: if value's name already belongs to another position, that
                        // entry is removed first. When index is the last position this throws
                        // instead, because after the removal the shorter list would no longer
                        // contain index.
                        int newIndex = -1;
                        if (!string.IsNullOrEmpty(value.Name))
                        {
                            newIndex = IndexOfName(value.Name);
                            if (newIndex != index)
                            {
                                if (newIndex != -1)
                                {
                                    if (index >= Count - 1) throw new IndexOutOfRangeException();
                                    RemoveAt(newIndex);
                                }
                            }
                        }
                        // The style currently at index gives up its workbook id (RemoveStyle),
                        // both map entries and all three handlers before the new value is
                        // registered.
                        old = (NamedStyle)styles[index];
                        EnsureCapacity(ref styles, index);
                        string name = old.Name;
                        if (old != null)
                        {
                            workbook.RemoveStyle(indexByName[name]);
                            nameLookup.Remove(name);
                            indexByName.Remove(name);
                            old.Changed -= new EventHandler(item_Changed);
                            old.Resolve -= new NamedStyle.StyleChangedHandler(item_Resolve);
                            old.DecRef -= new NamedStyle.StyleRenamedHandler(item_DecRef);
                        }
                        // An unnamed value gets a generated name, because both maps key on the
                        // name.
                        if (value.Name == null || value.Name.Length == 0)
                        {
                            value.Name = GetDefaultUniqueIdentifier();
                        }
                        string vName = value.Name;
                        // SetStyleInfo stores the value in the workbook and returns its id. That
                        // id is recorded under the name and bound to the style through
                        // AddRefNamedStyle.
                        indexByName[vName] = workbook.SetStyleInfo(value, 1);
                        value.AddRefNamedStyle(workbook, indexByName[vName], false);
                        styles[index] = value;
                        nameLookup.Add(vName, index);
                        value.Changed += new EventHandler(item_Changed);
                        value.Resolve += new NamedStyle.StyleChangedHandler(item_Resolve);
                        value.DecRef += new NamedStyle.StyleRenamedHandler(item_DecRef);
                    }
                    else
                    {
                        // Plain path: Find also searches the defaults. A same-named entry at
                        // another position is removed first, under the same last-position guard.
                        old = Find(value.Name);
                        int ll = IndexOf(old);
                        if (old != null && ll != index)
                        {
                            if (index >= Count - 1) throw new IndexOutOfRangeException();
                            Remove(old);
                            old.Changed -= new EventHandler(item_Changed);
                        }
                        EnsureCapacity(ref styles, index);
                        // The entry being overwritten loses its name mapping and Changed handler
                        // before value takes its slot.
                        NamedStyle prev = (NamedStyle)styles[index];
                        if (prev != null)
                        {
                            nameLookup.Remove(prev.Name);
                            prev.Changed -= new EventHandler(item_Changed);
                        }
                        styles[index] = value;

                        // Hashtable.Add throws when the name is null, so the unique name is
                        // assigned first.
                        if (value.Name == null || value.Name.Length == 0)
                        {
                            value.Name = GetDefaultUniqueIdentifier();
                        }
                        nameLookup.Add(value.Name, index);
                        value.Changed += new EventHandler(item_Changed);
                    }
                    // In the workbook path, old is the entry that was replaced. In the plain path,
                    // it is whatever Find returned for value's name.
                    OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemChanged, old, value));
                    return;
                }
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + index.ToString());
            }
        }

        /// <summary>
        /// Rejects a non-NamedStyle value with ArgumentException. Otherwise it returns the position
        /// from the typed Add.
        /// </summary>
        int IList.Add(object value)
        {
            if (value is NamedStyle)
            {
                return this.Add((NamedStyle)value);
            }
            throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.NamedStyleRequired"), (value).GetType().ToString()));
        }

        #region AddRange
        /// <summary>
        /// Adds the objects of an ICollection to the collection.
        /// </summary>
        /// <param name="c"></param>
        public virtual void AddRange(ICollection c)
        {
            // Items that are not NamedStyle are skipped silently. The array overload passes every
            // element to Add, so a null element throws ArgumentNullException there.
            foreach (object obj in c)
            {
                if (obj is NamedStyle)
                {
                    Add((NamedStyle)obj);
                }
            }
        }
        /// <summary>
        /// Adds the objects of an ICollection to the collection.
        /// </summary>
        /// <param name="array">An array of NamedStyle objects.</param>
        public virtual void AddRange(NamedStyle[] array)
        {
            foreach (NamedStyle obj in array)
            {
                Add(obj);
            }
        }
        #endregion
        #region Add

        /// <summary>
        /// A style whose ID is zero or more is added as a clone, so the given instance is not
        /// stored. Any other style is added as is.
        /// </summary>
        internal int AddStyle(NamedStyle namedStyle)
        {
            if (namedStyle.ID >= 0)
            {
                return Add((NamedStyle)namedStyle.Clone());
            }
            return this.Add(namedStyle);
        }
        /// <summary>
        /// Adds a NamedStyle to the end of the collection.
        /// </summary>
        /// <param name="style"></param>
        public virtual int Add(NamedStyle style)
        {
            // A same-named style already in this collection is removed first, so adding a name
            // replaces the entry instead of duplicating it. The new style always goes at the end
            // (position Count).
            if (style == null)
            {
                throw new ArgumentNullException("style");
            }
            NamedStyle old = Find(style.Name);
            if (old != null)
            {
                Remove(old);
            }

            int primaryIndex = Count;
            EnsureCapacity(ref styles, primaryIndex);

            // Unnamed styles get a generated name before they are used as map keys.
            if (style.Name == null || style.Name.Length == 0)
            {
                style.Name = GetDefaultUniqueIdentifier();
            }
            string sName = style.Name;
            // Handlers are removed before being added, so a style that is already subscribed does
            // not end up subscribed twice. Removing a handler that was never added has no effect.
            style.Changed -= new EventHandler(item_Changed);
            style.Resolve -= new NamedStyle.StyleChangedHandler(item_Resolve);
            style.DecRef -= new NamedStyle.StyleRenamedHandler(item_DecRef);
            if (!isEmpty)
            {
                // Workbook path: SetStyleInfo copies the style's values into the workbook and
                // returns an id, which is stored in indexByName. After the Reset the style holds
                // only its name and parent and reads its values through the id it is bound to by
                // AddRefNamedStyle.
                style.EnsureComposition();
                style.SetPropertyFlag(134217728);
                indexByName[sName] = workbook.SetStyleInfo(style, 1);
                string sParent = style.Parent;
                // Reset is followed by re-assigning the name and parent, which were saved
                // beforehand so this step does not lose them.
                style.Reset();
                style.Name = sName;
                style.Parent = sParent;
                style.AddRefNamedStyle(workbook, indexByName[sName], false);
            }
            // The style is stored in the array before its name is mapped to the position.
            styles[primaryIndex] = style;
            style.Changed += new EventHandler(item_Changed);
            nameLookup.Add(sName, primaryIndex);
            style.Resolve += new NamedStyle.StyleChangedHandler(item_Resolve);
            style.DecRef += new NamedStyle.StyleRenamedHandler(item_DecRef);
            // ItemAdded carries no old style, and the return value is the new position.
            OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemAdded, null, style));
            return primaryIndex;
        }

        /// <summary>
        /// Runs when a style changes. If its current name is missing from nameLookup, the map is
        /// rebuilt by scanning every slot up to Length. Null slots and empty names are skipped, and
        /// the first position wins for a repeated name. If the name has a workbook id, it is
        /// replaced by the style's current ID.
        /// </summary>
        private void item_Changed(object sender, System.EventArgs e)
        {
            int count = this.styles.Length;
            bool found = this.nameLookup.ContainsKey(((NamedStyle)sender).Name);
            if (!found)
            {
                this.nameLookup.Clear();
                for (int i = 0; i < count; i++)
                {
                    if (this.styles[i] != null)
                    {
                        string name = ((NamedStyle)this.styles[i]).Name;
                        if ((name != null) && ((name.Length > 0) && !this.nameLookup.ContainsKey(name)))
                        {
                            this.nameLookup.Add(name, i);
                        }
                    }
                }
            }
            string s = ((NamedStyle)sender).Name;
            bool containsKey = this.indexByName.ContainsKey(s);
            if (containsKey)
            {
                this.indexByName[s] = ((NamedStyle)sender).ID;
            }
        }

        /// <summary>
        /// Marks the request as handled only when the name resolves to a style of this collection.
        /// A built-in default or an unknown name leaves Handled unchanged.
        /// </summary>
        private void item_Resolve(object sender, NamedStyle.StyleChangedArgs e)
        {
            bool defaut;
            NamedStyle ns_ = FindWithDefaults(e.Name, out defaut);
            if (ns_ != null && !defaut)
                e.Handled = true;
        }

        /// <summary>
        /// Moves both maps' entries from the name in the event arguments to the sender's current
        /// name. For example, nameLookup "A"→2 becomes "B"→2, and the workbook id keeps the same
        /// value under "B".
        /// </summary>
        private void item_DecRef(object sender, NamedStyle.StyleRenamedArgs e)
        {
            NamedStyle style = sender as NamedStyle;
            string styleName = style.Name;
            string changedName = e.Name;
            if (this.nameLookup.ContainsKey(changedName))
            {
                int index = (int)this.nameLookup[changedName];
                this.nameLookup.Remove(changedName);
                this.nameLookup.Add(styleName, index);
            }
            if (this.indexByName.ContainsKey(changedName))
            {
                int styleInfo = this.indexByName[changedName];
                this.indexByName.Remove(changedName);
                this.indexByName.Add(styleName, styleInfo);
            }
        }
        /// <summary>
        /// Adds a NamedStyle,using the specified name and parent name , to the end of the collection.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parentName"></param>
        public virtual NamedStyle Add(string name, string parentName)
        {
            // Ensure that a NamedStyle object with the same name hasn't already
            // been added.
            NamedStyle old = this.Find(name);
            // Any same-named entry is removed, and the new style is built from name and
            // parentName. An empty name is replaced by a generated one before Add. The stored
            // instance is returned, so callers can keep changing it.
            if (old != null)
            {
                Remove(old);
            }

            // Instantiate the requested NamedStyle object.
            NamedStyle style = new NamedStyle(name, parentName);
            if (style.Name == null || style.Name.Length == 0)
            {
                style.Name = GetDefaultUniqueIdentifier();
            }
            this.Add(style);
            return style;
        }
        #endregion
        #region Clear
        /// <summary>
        /// Removes all NamedStyles from the collection.
        /// </summary>
        public virtual void Clear()
        {
            // Workbook path: the array is detached and nameLookup cleared before any event, so
            // Changed handlers already see Count 0. Each style loses its handlers and gets
            // EnsureComposition before its ItemRemoved event. The id map is emptied last.
            int i;
            int count = Count;
            if (!isEmpty)
            {
                SparseArray2 ns2 = styles;
                styles = null;
                nameLookup.Clear();
                for (i = 0; i < count; i++)
                {
                    NamedStyle ns = (NamedStyle)ns2[i];
                    int primaryIndex = this.indexByName[ns.Name];
                    ns.Changed -= new EventHandler(item_Changed);
                    ns.Resolve -= new NamedStyle.StyleChangedHandler(item_Resolve);
                    ns.DecRef -= new NamedStyle.StyleRenamedHandler(item_DecRef);
                    ns.EnsureComposition();
                    OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemRemoved, ns, null));
                }
                this.indexByName.Clear();
                return;
            }

            // Plain path: the array is detached and one ItemRemoved event is raised per former
            // entry.
            SparseArray2 ns3 = styles;
            styles = null;
            nameLookup.Clear();
            for (i = 0; i < count; i++)
            {
                NamedStyle ns = (NamedStyle)ns3[i];
                OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemRemoved, ns, null));
            }

        }
        #endregion
        #region Contains
        /// <summary>
        /// Determings whether an element is in  NamedStyleCollection.
        /// Returns True if the value is found in the collection. 
        /// Otherwise, returns False.
        /// </summary>
        /// <param name="value"></param>
        bool IList.Contains(object value)
        {
            // Values that are not a NamedStyle are reported as absent.
            return (value is NamedStyle && Contains((NamedStyle)value));
        }
        /// <summary>
        /// Determines whether a element is in NamedStyleCollection by the given name.
        /// Returns true if the value is found in the collection.
        /// Otherwise, returns false.
        /// </summary>
        /// <param name="style"></param>
        public virtual bool Contains(NamedStyle style)
        {
            // Matching is by name, not by reference: a different instance with a stored style's
            // name counts as contained.
            return IndexOf(style) > -1;
        }

        #endregion
        #region IndexOf
        int IList.IndexOf(object value)
        {
            if (value is NamedStyle)
            {
                return IndexOf((NamedStyle)value);
            }
            return -1;
        }
        /// <summary>
        /// Returns the index of the NamedStyle with the specified name.
        /// </summary>
        /// <param name="style"></param>
        public virtual int IndexOf(NamedStyle style)
        {
            // Returns -1 when the collection has never held a style. Otherwise it looks up the
            // style's name, not the instance.
            if (styles == null) return -1;

            return IndexOfName(style.Name);
        }

        /// <summary>
        /// Returns -1 for a null, empty or unmapped name.
        /// </summary>
        private int IndexOfName(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            if (nameLookup.Contains(name))
            {
                return (int)nameLookup[name];
            }
            return -1;
        }
        #endregion
        #region Insert
        /// <summary>
        /// Rejects any value that is not a NamedStyle with an ArgumentException.
        /// </summary>
        void IList.Insert(int index, object value)
        {
            if (value is NamedStyle)
            {
                Insert(index, (NamedStyle)value);
                return;
            }
            throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.NamedStyleRequired"), (value).GetType().ToString()));
        }
        /// <summary>
        /// Inserts a NamedStyle into the collection at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="style"></param>
        /// <exception cref="System.IndexOutOfRangeException">The index is outside the valid range of indexes for the collection.</exception>
        public virtual void Insert(int index, NamedStyle style)
        {
            if (style == null)
                throw new ArgumentNullException("style");
            NamedStyle old;
            int c = Count;
            string name = style.Name;
            if (!isEmpty)
            {
                // Workbook path: index may equal Count, which appends. A same-named entry is
                // removed first, while an unnamed style gets a generated name. The range check
                // uses the Count taken before that removal.
                if (0 <= index && index <= c)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        int ii = IndexOfName(name);
                        if (ii > -1)
                        {
                            RemoveAt(ii);
                        }
                    }
                    else
                    {
                        name = GetDefaultUniqueIdentifier();
                        style.Name = name;
                    }
                    EnsureCapacity(ref styles, index);
                    // Opens a slot at index by shifting later entries up one place.
                    this.styles.Insert(index, 1);
                    // The style is registered with the workbook only when one is attached.
                    if (workbook != null)
                    {
                        indexByName[name] = workbook.SetStyleInfo(style, 1);
                        style.AddRefNamedStyle(workbook, indexByName[name], false);
                    }
                    this.styles[index] = style;
                    // The keys are copied first because setting Hashtable values while enumerating
                    // its Keys would invalidate the enumerator. For example, A→0 and B→1 with an
                    // insert at 1 becomes A→0 and B→2, and the new name is then added at 1.
                    object[] keys = new object[nameLookup.Count];
                    nameLookup.Keys.CopyTo(keys, 0);
                    foreach (object o in keys)
                    {
                        if ((int)nameLookup[o] >= index)
                        {
                            nameLookup[o] = (int)nameLookup[o] + 1;
                        }
                    }

                    // The event is raised before the new name is mapped, so during Changed
                    // handlers the inserted name is not yet in nameLookup.
                    OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemAdded, null, style));
                    nameLookup.Add(name, index);
                    style.Changed += new System.EventHandler(this.item_Changed);
                    return;
                }
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
            }
            else
            {
                // Plain path: a same-named entry, looked up with Find, is removed before the range
                // check.
                old = this.Find(name);
                if (old != null)
                {
                    this.Remove(old);
                }
                if (0 <= index && index <= c)
                {
                    if (styles == null) styles = new SparseArray2(10);
                    styles.Insert(index, 1);
                    if (String.IsNullOrEmpty(name))
                    {
                        style.Name = this.GetDefaultUniqueIdentifier();
                    }
                    styles[index] = style;
                    object[] keys = new object[nameLookup.Count];
                    nameLookup.Keys.CopyTo(keys, 0);
                    foreach (object o in keys)
                    {
                        if ((int)nameLookup[o] >= index)
                        {
                            nameLookup[o] = (int)nameLookup[o] + 1;
                        }
                    }
                    // As on the workbook path, handlers run before the new name is added to
                    // nameLookup.
                    this.OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemAdded, null, style));
                    nameLookup.Add(style.Name, index);
                    style.Changed += new EventHandler(this.item_Changed);
                    return;
                }
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
            }
        }
        #endregion
        #region Remove
        /// <summary>
        /// Rejects any value that is not a NamedStyle with an ArgumentException.
        /// </summary>
        void IList.Remove(object value)
        {
            if (value is NamedStyle)
            {
                Remove((NamedStyle)value);
                return;
            }
            throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.NamedStyleRequired"), (value).GetType().ToString()));
        }
        /// <summary>
        /// Removes a NamedStyle object from the collection.
        /// </summary>
        /// <param name="style"></param>
        public virtual void Remove(NamedStyle style)
        {
            // Removes by name, so a style absent from this collection, or only present among the
            // defaults, leaves it unchanged.
            int i = IndexOf(style);
            if (i > -1)
            {
                RemoveAt(i);
            }
        }
        /// <summary>
        /// Removes a NamedStyle object from the collection at the specified index.
        /// </summary>
        /// <param name="index"></param>
        public virtual void RemoveAt(int index)
        {
            // Workbook path: the entry loses both map entries and its handlers before RemoveRange
            // shifts later entries down one place. The plain path only detaches Changed.
            if (0 <= index && index < Count)
            {
                NamedStyle ns;
                if (!isEmpty)
                {
                    ns = (NamedStyle)styles[index];
                    string name = ns.Name;
                    ns.EnsureComposition();
                    this.indexByName.Remove(name);
                    nameLookup.Remove(name);
                    ns.Resolve -= new NamedStyle.StyleChangedHandler(item_Resolve);
                    ns.DecRef -= new NamedStyle.StyleRenamedHandler(item_DecRef);
                    ns.Changed -= new EventHandler(item_Changed);
                    styles.RemoveRange(index, 1);
                    // ItemRemoved is raised before nameLookup is rebuilt, so lookups made during
                    // Changed handlers still see the old positions.
                    this.OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemRemoved, ns, null));
                    
                }
                else
                {
                    ns = (NamedStyle)styles[index];
                    ns.Changed -= new EventHandler(item_Changed);
                    styles.RemoveRange(index, 1);
                    this.OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemRemoved, ns, null));
                }
                // Positions after index have shifted, so the map is rebuilt from scratch. For
                // example, A0, B1 and C2 with B removed becomes A0 and C1.
                this.nameLookup.Clear();
                for (int i = 0; i < styles.Length; i++)
                {
                    if (this.styles[i] != null)
                    {
                        string name = ((NamedStyle)this.styles[i]).Name;
                        if ((name != null) && (name.Length > 0))
                        {
                            nameLookup.Add(name, i);
                        }
                    }
                }
                return;

            }
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
        }
        #endregion
        #region GetEnumerator

        /// <summary>
        /// Gets an enumerator for the collection.
        /// Returns an enumerator for the object.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            // With no array, an enumerator over an empty array is returned, so foreach works on a
            // new collection.
            if (styles != null)
                return styles.GetReverseEnumerator();
            return new NamedStyle[0].GetEnumerator();
        }
        #endregion

        #region OnChanged Uncommented
        /// <summary>
        /// Occurs when a NamedStyleCollection is changed.
        /// </summary>
        [field: NonSerialized]
        public event NamedStyleCollectionEventHandler Changed;

        /// <summary>
        /// Raises the Changed event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnChanged(NamedStyleCollectionEventArgs e)
        {
            // The steps run in order: clear the workbook's sheet style caches, bump the shared
            // change counter, raise Changed, then invalidate the active sheet's view when the
            // workbook belongs to a workbook set.
            if (workbook != null) ((SpreadWorkbookImpl)workbook).ClearSheetStyleCaches(false);
            IncrementChangeCount();
            if (Changed != null)
            {
                Changed(this, e);
            }
            if (workbook != null && workbook.WorkbookSet != null) {
                SpreadWorksheet2 sheet = workbook.ActiveSheet as SpreadWorksheet2;
                if (sheet != null)
                    sheet.SheetView?.InvalidateRange(-1, -1, -1, -1, 0, 0);
            }
        }
        #endregion OnChanged Uncommented

        /// <summary>
        /// Only gives each stored style the new workbook through Book. It leaves indexByName,
        /// isEmpty and registration unchanged, and does nothing when book is already attached.
        /// </summary>
        internal void AttachWorkbook(GcSpreadWorkbook book)
        {
            if (this.workbook != book)
            {
                this.workbook = book;
                if (styles == null) return;
                int count = styles.PopulatedEnd;
                for (int i = 0; i < count; i++)
                {
                    NamedStyle ns = (NamedStyle)styles[i];
                    if (ns != null)
                        ns.Book = book;
                }
            }
        }

        /// <summary>
        /// For each style, mapping[ns.ID] gives its id in the new workbook. That id's reference
        /// count is raised, and the style is replaced by a new NamedStyle with the same name and
        /// parent bound to the id. For example, ID 3 with mapping[3] = 7 records the name against
        /// 7. Handlers move from the old instance to the new one.
        /// </summary>
        internal void RemapStyleIds(GcSpreadWorkbook book, int[] mapping)
        {
            if (this.workbook != book)
            {
                this.workbook = book;
                indexByName.Clear();
                if (styles == null) return;
                int count = styles.PopulatedEnd;
                for (int i = 0; i < count; i++)
                {
                    NamedStyle ns = (NamedStyle)styles[i];
                    if (ns != null)
                    {
                        int id = mapping[ns.ID];
                        workbook.IncreaseRefCount(id);
                        string parent = ns.Parent;
                        string name = ns.Name;
                        ns.Changed -= new EventHandler(item_Changed);
                        ns.Resolve -= new NamedStyle.StyleChangedHandler(item_Resolve);
                        ns.DecRef -= new NamedStyle.StyleRenamedHandler(item_DecRef);
                        ns = new NamedStyle();
                        ns.Name = name;
                        ns.Parent = parent;
                        ns.AddRefNamedStyle(workbook, id, true);
                        indexByName[ns.Name] = id;
                        styles[i] = ns;
                        ns.Changed += new EventHandler(item_Changed);
                        ns.Resolve += new NamedStyle.StyleChangedHandler(item_Resolve);
                        ns.DecRef += new NamedStyle.StyleRenamedHandler(item_DecRef);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the previous workbook and does nothing when book is already attached. The
        /// collection is detached first, then each style is registered with the new workbook and
        /// gets its id in a new dictionary. A null book leaves the collection plain.
        /// </summary>
        internal GcWorkbook ReplaceWorkbook(GcSpreadWorkbook book)
        {
            if (book == this.workbook) return this.workbook;
            GcWorkbook temp = this.workbook;
            DetachWorkbook();
            this.workbook = book;
            this.isEmpty = this.workbook == null;
            this.indexByName = new Dictionary<string, int>();
            if (this.workbook != null)
            {
                int count = Count;
                for (int i = 0; i < count; i++)
                {
                    NamedStyle ns = (NamedStyle)styles[i];
                    string name = ns.Name;
                    indexByName[name] = this.workbook.SetStyleInfo(ns, 1);
                    ns.AddRefNamedStyle(this.workbook, indexByName[name], false);
                }
            }
            return temp;
        }

        /// <summary>
        /// Calls EnsureComposition on each style with its handlers removed, then reattaches the
        /// handlers. Afterwards the collection holds no workbook ids and is marked plain.
        /// </summary>
        internal void DetachWorkbook()
        {
            if (workbook != null)
            {
                int count = Count;

                for (int i = 0; i < count; i++)
                {
                    NamedStyle ns = (NamedStyle)styles[i];

                    // we don't want the data stored in the ns to be changed while removing from a workbook

                    ns.Changed -= new EventHandler(item_Changed);
                    ns.Resolve -= new NamedStyle.StyleChangedHandler(item_Resolve);
                    ns.DecRef -= new NamedStyle.StyleRenamedHandler(item_DecRef);

                    ns.EnsureComposition();

                    ns.Changed += new EventHandler(item_Changed);
                    ns.Resolve += new NamedStyle.StyleChangedHandler(item_Resolve);
                    ns.DecRef += new NamedStyle.StyleRenamedHandler(item_DecRef);
                }
                this.indexByName.Clear();
                this.workbook = null;
                this.isEmpty = true;
            }
        }

        #endregion
    }
}
