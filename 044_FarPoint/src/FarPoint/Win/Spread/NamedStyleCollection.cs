namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.Design;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Collections;
    using System.Runtime.Serialization;
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;

    /// <summary>
    /// Provides data for the <see cref="NamedStyleCollection.Changed"/> event.
    /// </summary>
    public class NamedStyleCollectionEventArgs : EventArgs
    {
        private NamedStyleCollectionEventType _type;
        private NamedStyle _oldStyle;
        private NamedStyle _newStyle;

        /// <summary>
        /// Creates an instance of the NamedStyleCollectionEventArgs class.
        /// </summary>
        /// <param name="type"> The kind of change.</param>
        /// <param name="oldstyle"> The style before the change.</param>
        /// <param name="newstyle"> The style after the change.</param>
        public NamedStyleCollectionEventArgs(NamedStyleCollectionEventType type, NamedStyle oldstyle, NamedStyle newstyle)
        {
            this._type = type;
            this._oldStyle = oldstyle;
            this._newStyle = newstyle;
        }

        /// <summary>
        /// Gets the kind of change.
        /// </summary>
        public NamedStyleCollectionEventType Type
        {
            get
            {
                return this._type;
            }
        }

        /// <summary>
        /// Gets the style before the change.
        /// </summary>
        public NamedStyle OldStyle
        {
            get
            {
                return this._oldStyle;
            }
        }

        /// <summary>
        /// Gets the style after the change.
        /// </summary>
        public NamedStyle NewStyle
        {
            get
            {
                return this._newStyle;
            }
        }
    }

    /// <summary>
    /// Represents a collection of <see cref="NamedStyle"/> objects for a spread sheet.
    /// </summary>
    [DesignerSerializer(typeof(NamedStyleCollectionCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    [Editor(typeof(NamedStyleCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [TypeConverter(typeof(global::SerializeSupportConverter))]
    [Serializable]
    public class NamedStyleCollection : ICollection, IList, ICanSerializeXml, ISerializeSupport, ISerializable
    {
        private static string SerializeName = "Style";

        private const int SerializeSaveVersion = 1;   
        private int SerializeSaveVersionvar = 1;

        [NonSerialized()]
        internal Dictionary<string,int> nameToIndexLookupTable = new Dictionary<string, int>();
        private SparseArray2 list;
        private StyleInfo TempInfo = new StyleInfo();
        private Hashtable nameIndexLookupTable = new Hashtable();

        protected NamedStyleCollection(SerializationInfo info, StreamingContext context)
        {
            try
            {
                // The binary stream is read first under the descriptive keys written by
                // GetObjectData; a SerializationException falls through to the short member keys
                // ("f", "a") and then to the type-qualified key forms.
                int nVersion = info.GetInt32("NamedStyleCollection_saveVersion");
                if (nVersion >= 1)
                {
                    // The name table is completed with OnDeserialization here because the
                    // deserialization callback for a nested Hashtable may not yet have run, and
                    // lookups through it would fail otherwise.
                    Hashtable nameIndexLookupTable = (Hashtable)info.GetValue("nameIndexLookupTable", (typeof(Hashtable)));
                    nameIndexLookupTable.OnDeserialization(this);
                    this.nameIndexLookupTable = nameIndexLookupTable;
                    list = (SparseArray2)info.GetValue("styles", typeof(SparseArray2));
                }
            }
            catch (SerializationException)
            {
                // When the stream was written for this exact type the short member keys are used;
                // a derived type stores its base fields under "Type+member" names instead.
                if (info.ObjectType == typeof(FarPoint.Win.Spread.NamedStyleCollection))
                {
                    Hashtable _nameIndexLookupTable = (Hashtable)info.GetValue("f", typeof(Hashtable));
                    _nameIndexLookupTable.OnDeserialization(this);
                    this.nameIndexLookupTable = _nameIndexLookupTable;
                    list = (SparseArray2)info.GetValue("a", typeof(SparseArray2));
                }
                else
                {
                    try
                    {
                        Hashtable _nameIndexLookupTable = (Hashtable)info.GetValue("FarPoint.Win.Spread.NamedStyleCollection+f", typeof(Hashtable));
                        _nameIndexLookupTable.OnDeserialization(this);
                        this.nameIndexLookupTable = _nameIndexLookupTable;
                        list = (SparseArray2)info.GetValue("FarPoint.Win.Spread.NamedStyleCollection+a", typeof(SparseArray2));
                    }
                    catch (SerializationException)
                    {
                        Hashtable _nameIndexLookupTable = (Hashtable)info.GetValue("NamedStyleCollection+f", typeof(Hashtable));
                        _nameIndexLookupTable.OnDeserialization(this);
                        this.nameIndexLookupTable = _nameIndexLookupTable;
                        list = (SparseArray2)info.GetValue("NamedStyleCollection+a", typeof(SparseArray2));
                    }
                }
            }
        }
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is written before the data so the deserializing constructor can choose
            // the key set; version 1 is the only layout written.
            info.AddValue("NamedStyleCollection_saveVersion", SerializeSaveVersionvar);
            if (SerializeSaveVersionvar >= 1)
            {
                info.AddValue("nameIndexLookupTable", nameIndexLookupTable);
                info.AddValue("styles", list);
            }
        }

        [NonSerialized()]
        internal GrapeCity.Spreadsheet.Win.SpreadWorkbook _spreadWorkbook;
        private bool _isCompatible;
        private NamedStyleCollection _parent;

        internal NamedStyleCollection Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Creates an instance of the NamedStyleCollection class using the specified spreadsheet.
        /// </summary>
        public NamedStyleCollection()
            : this(null)
        {
        }

        internal NamedStyleCollection(GrapeCity.Spreadsheet.Win.SpreadWorkbook owner)
        {
            _spreadWorkbook = owner;
            // With no workbook the collection runs in compatible mode, where styles are only
            // listed locally and no shared store reference counts are kept.
            _isCompatible = owner == null;
            nameToIndexLookupTable.Clear();
            this.list = null;
            this.nameIndexLookupTable.Clear();
        }

        /// <summary>
        /// Stores the current state of the object to an <see cref="System.Xml.XmlTextWriter"/> object.
        /// </summary>
        /// <param name="w"> The <see cref="System.Xml.XmlTextWriter"/> object used to store the object's state.</param>
        /// <returns> A boolean value indicating whether the serialization operation was successful. <b>True</b> if the object 
        /// was successfully serialized, <b>false</b> otherwise. </returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Each style is cloned before writing so serialization cannot alter the live instance
            // or its event subscriptions.
            foreach(NamedStyle tempstyle in this)
            {
                NamedStyle temp = (NamedStyle)tempstyle.Clone();
                Serializer.SerializeObject(temp, "NamedStyle", w, System.Reflection.Assembly.GetExecutingAssembly());
            }

            return true;
        }

        /// <summary>
        /// Loads the state of the object as written to an <see cref="System.Xml.XmlNodeReader"/> object.
        /// </summary>
        /// <param name="r"> The <see cref="System.Xml.XmlNodeReader"/> object used to retrieve the object's saved state. </param>
        /// <returns> A boolean value indicating whether the serialization operation was successful. <b>True</b> if the object 
        /// was successfully serialized, <b>false</b> otherwise. </returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool Advance = true;

            if (r.IsEmptyElement)
            {
                return true;
            }

            // Advance is cleared after a NamedStyle element is read because the object
            // deserializer has already moved the reader past it; calling Read again would skip the
            // following sibling.
            while (!Advance || r.Read())
            {
                Advance = true;

                if (r.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (r.Name.Equals("NamedStyle"))
                    {
                        NamedStyle temp = (NamedStyle)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(NamedStyle));

                        // Add replaces any existing style of the same name, so a repeated name in
                        // the XML keeps only the later entry.
                        if (temp != null)
                        {
                            this.Add(temp);
                        }

                        Advance = false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="NamedStyleCollection"/> object can be serialized.
        /// </summary>
        /// <value> A boolean value indicating whether the state of the object can be serialized. <b>True</b> if the state of the object
        /// can be serialized, <b>false</b> otherwise. </value>
        [Browsable(false)]
        public bool CanSerializeXml
        {
            get
            {
                foreach(NamedStyle tempstyle in this)
                {
                    if (!tempstyle.CanSerializeXml)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal static void AdvanceChangeStamp()
        {
            // The stamp is static and shared by every collection, so a change in any collection
            // marks all sheets' cached styles as out of date.
            _changeVersion++;
        }
        internal static long ChangeStamp
        {
            get { return _changeVersion; }
        }

        /// <summary>
        /// Returns a <see cref="StyleInfo"/> object composed of the 
        /// specified StyleInfo object and the properties (such as 
        /// Font and BackColor) of the specified named style.
        /// </summary>
        /// <param name="o"> A <see cref="NamedStyle"/> object or the name of a NamedStyle.</param>
        /// <param name="destInfo"> A <see cref="StyleInfo"/> object used to return the conposed style. If null, then a new
        /// <see cref="StyleInfo"/> object is created to be returned.</param>
        /// <returns> A <see cref="StyleInfo"/> object with the new style settings. </returns>
        public StyleInfo Compose(Object o, StyleInfo destInfo)
        {
            return ComposeInto(o, destInfo, TempInfo);
        }

        /// <summary>
        /// Builds the effective style into si: the named or given style first, then each ancestor
        /// through Parent in order. tempInfo is scratch space and is reset first, so callers must
        /// not share it while a call is running.
        /// </summary>
        internal StyleInfo ComposeInto(Object stylename, StyleInfo si, StyleInfo tempInfo)
        {
            if (si == null)
            {
                si = new StyleInfo();
            }

            StyleInfo toCompose = null;
            if (stylename is string)
            {
                toCompose = this.Find((string)stylename);
            }
            else if (stylename is StyleInfo)
            {
                toCompose = (StyleInfo)stylename;
            }
            else
            {
                return si;
            }

            StyleInfo tempToCompose = null;
            tempInfo.Reset();
            tempInfo.Compose(toCompose);     // compose first style
            if (toCompose != null)
            {
                tempToCompose = this.Find(toCompose.Parent);    // get first style's parent
            }

            // The chain walk has no cycle guard; a style that names itself, directly or through
            // ancestors, as its parent never ends this loop.
            while (tempToCompose != null)
            {
                tempInfo.Merge(tempToCompose);      // compose intermediate styles with their parents
                tempToCompose = this.Find(tempToCompose.Parent);
            }
            si.Compose(tempInfo);

            return si;
        }

        /// <summary>
        /// Unlike ComposeInto this does not create si when it is null, and a name that does not
        /// resolve leaves toCompose null before ComposeFrom runs.
        /// </summary>
        internal StyleInfo MergeParentChain(Object stylename, StyleInfo si, StyleInfo tempInfo)
        {
            StyleInfo toCompose = null;
            if (stylename is string)
                toCompose = this.Find((string)stylename);
            else if (stylename is StyleInfo)
                toCompose = (StyleInfo)stylename;
            else 
                return si;

            StyleInfo parent;
            tempInfo.ResetAll();
            tempInfo.ComposeFrom(toCompose);     // compose first style.
            parent = toCompose;
            // The loop ends when a parent name is empty; if a name does not resolve, parent
            // becomes null and the loop stops after merging it.
            while (parent != null && parent.Parent.Length > 0)
            {
                parent = this.Find(parent.Parent);      // get first style's parent
                tempInfo.MergeFrom(parent);      // compose intermediate styles with their parents
            }
            si.ComposeFrom(tempInfo);
            return si;
        }


        /// <summary>
        /// Returns a <see cref="NamedStyle"/> object with the given name.
        /// </summary>
        /// <param name="name"> The name to use to search for the named style.</param>
        /// <returns> A <see cref="NamedStyle"/> object if found, otherwise null is returned.</returns>
        public virtual NamedStyle Find(string name)
        {
            bool isFromBook;
            return FindStyle(name, out isFromBook);
        }

        /// <summary>
        /// Styles held in this collection take precedence over the shared DefaultStyles library.
        /// isFromBook is true only when the match came from that library.
        /// </summary>
        internal NamedStyle FindStyle(string name, out bool isFromBook)
        {
            isFromBook = false;
            if (name != null && name.Length > 0)
            {
                NamedStyle style = this[name];
                if (style == null)
                {
                    style = NamedStyleCollection.DefaultStyles.Find(name);
                    isFromBook = style != null;
                }
                return style;
            }
            return null;
        }

        /// <summary>
        /// Tries "Style1", "Style2", and so on, and returns the first name that Find does not
        /// resolve in either this collection or the default library.
        /// </summary>
        private string GenerateUniqueName()
        {
            string sname;
            int num = 1;
            do
            {
                sname = NamedStyleCollection.SerializeName + num.ToString();
                num++;
            }
            while (Find(sname) != null);
            return sname;
        }
        

        /// <summary>
        /// Gets the number of <see cref="NamedStyle"/> objects in the collection.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int Count
        {
            get
            {
                if (list == null)
                {
                    return 0;
                }
                // UsedLength is used for the count, not Length, because EnsureList grows the
                // backing array in blocks of 10, so Length is a capacity.
                return list.UsedLength;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the NamedStyleCollection for this object.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual NamedStyleCollection SyncRoot
        {
            get
            {
                return this;
            }
        }

        internal NamedStyle[] CloneStyles()
        {
            int cnt = Count;
            NamedStyle[] entries = new NamedStyle[cnt];
            for (int i = 0; i < cnt; i++)
            {
                entries[i] = ((NamedStyle)list[i]).Clone() as NamedStyle;
            }
            return entries;
        }

        /// <summary>
        /// Copies the <see cref="NamedStyle"/> array to an array of <see cref="NamedStyle"/>.
        /// </summary>
        /// <param name="namedStyles"> The one-dimensional <see cref="Array"/> of <see cref="NamedStyle"/> that is the destination of the 
        /// elements copied from <see cref="NamedStyleCollection"/> .</param>
        /// <param name="index"> The zero-based index in array at which copying begins.</param>
        public virtual void CopyTo(NamedStyle[] namedStyles, int index)
        {
            CopyTo((Array)namedStyles, index);
        }

        /// <summary>
        /// Copies the <see cref="NamedStyle"/> object to an array.
        /// </summary>
        /// <param name="array"> The one-dimensional <see cref="Array"/> that is the destination of the 
        /// elements copied from <see cref="NamedStyle"/>. </param>
        /// <param name="index"> The zero-based index in array at which copying begins.</param>
        public virtual void CopyTo(Array array, int index)
        {
            if (this.list == null)
                return;
            if (array == null)
            {
                throw new ArgumentNullException(global::SpreadResources.Strings.GetString("RalraNo.NullOrEmptyArrayArgument"));
            }
            if (array.Rank != 1)
            {
                throw new ArgumentException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.InvalidArrayRank"), array.Rank.ToString()));
            }
            // The count used here is UsedLength. For example, with 3 styles, array.Length 5 and
            // index 3, 3 > 5 - 3 throws.
            if ((index >= array.Length) || ((this.list.UsedLength) > (array.Length - index)))
            {
                throw new ArgumentException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.InsufficientArrayLength"), array.Length.ToString(), (this.list.UsedLength + index).ToString()));
            }
            if (index < 0)
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.InvalidIndex4"), index.ToString()));
            }
            try
            {
                int count = this.list.UsedLength;
                for (int i = 0; i < count; i++)
                {
                    array.SetValue(this.list[i], (int)(index + i));
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="NamedStyleCollection"/> object has a fixed size.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="NamedStyleCollection"/> object is read-only.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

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
                }
                else
                {
                    throw new ArgumentException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.NamedStyleRequired"), value.GetType().ToString()));
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="NamedStyle"/> with the specified name.
        /// </summary>
        /// <param name="name"> the name of the <see cref="NamedStyle"/></param>
        /// <returns></returns>
        private NamedStyle this[string name]
        {
            get
            {
                try
                {
                    // nameIndexLookupTable maps a name to its list position;
                    // nameToIndexLookupTable maps a name to the workbook's shared style id. The
                    // two must be kept in step on every change.
                    object index = nameIndexLookupTable[name];
                    return index == null ? null : (NamedStyle)list[(int)index];
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Looks up the workbook style id in this collection first, then in the parent collection.
        /// int.MinValue is returned when the name is in neither, so it cannot be confused with a
        /// valid id.
        /// </summary>
        internal int GetStyleIndex(string sname)
        {
            int idx;
            if (this.nameToIndexLookupTable.TryGetValue(sname, out idx))
            {
                return idx;
            }
            if (this.Parent != null && this.Parent.nameToIndexLookupTable.TryGetValue(sname, out idx))
            {
                return idx;
            }
            return int.MinValue;
        }

        /// <summary>
        /// Grows the store by 10 slots only when vl is exactly at the current length, so callers
        /// must pass the next free index or an existing one.
        /// </summary>
        private void EnsureList(ref SparseArray2 list, int vl)
        {
            if (list == null)
                list = new SparseArray2(10);
            if (list.Length == vl)
                list.Length += 10;
        }


        /// <summary>
        /// Gets the <see cref="NamedStyle"/> at the specified index.
        /// </summary>
        /// <param name="index"> The zero-based index of the element to get or set.</param>
        /// <returns> A <see cref="NamedStyle"/> that is stored in the <see cref="NamedStyleCollection"/>  in the location specified by the index.</returns>
        [IndexerName("Item")]
        public virtual NamedStyle this[int index]
        {
            get
            {
                if ((0 <= index) && (index < this.Count))
                {
                    return (NamedStyle)list[index];
                }
                else
                {
                    throw new IndexOutOfRangeException(global::SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + index.ToString());
                }
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", global::SpreadResources.Strings.GetString("RalraNo.NamedStyleCollectionCannotBeNull"));
                }

                // Only existing positions may be replaced; appending past Count must go through
                // Add or Insert.
                if ((index >= 0) && (index < this.Count))
                {
                    NamedStyle existingStyle = null;

                    if (!_isCompatible)
                    {
                        int pos = -1;
                        if (!string.IsNullOrEmpty(value.Name))
                        {
                            pos = IndexOfName(value.Name);
                            // If a similar name is found at another position...
                            if (pos != index && pos != -1)
                            {
                                // Removing a same-named style at another position shifts later
                                // entries, so a replacement at the last position is refused rather
                                // than indexing past the shrunk list.
                                if (index >= this.Count - 1)
                                {
                                    throw new IndexOutOfRangeException();
                                }

                                RemoveAt(pos);
                            }
                        }
                        existingStyle = (NamedStyle)list[index];

                        EnsureList(ref list, index);

                        string name = existingStyle.Name;
                        // clean ref count.
                        if (existingStyle != null)
                        {
                            _spreadWorkbook.RemoveStyle(nameToIndexLookupTable[name]);
                            nameIndexLookupTable.Remove(name);
                            nameToIndexLookupTable.Remove(name);
                            existingStyle.Changed -= new EventHandler(OnItemChanged);
                            existingStyle.ChangeName -= new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
                            existingStyle.ResetStateID -= new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
                        }

                        // Add refcount to new one...
                        if (value.Name == null || value.Name.Length == 0)
                        {
                            value.Name = GenerateUniqueName();
                        }
                        string key = value.Name;

                        // The new style is registered in the shared workbook store with a
                        // reference count of 1, and the returned id is recorded under its name.
                        this.nameToIndexLookupTable[key] = _spreadWorkbook.SetStyleInfo(value, 1);
                        value.IsTemporal_setSsInfoStal(_spreadWorkbook, nameToIndexLookupTable[key],false);

                        list[index] = value;
                        nameIndexLookupTable.Add(key, index);
                        value.Changed += new EventHandler(OnItemChanged);
                        value.ChangeName += new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
                        value.ResetStateID += new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
                    }
                    else
                    {
                        existingStyle = this.Find(value.Name);
                        int existingIndex = this.IndexOf(existingStyle);

                        // If a similar name is found...
                        if (existingStyle != null && existingIndex != index)
                        {
                            if (index >= this.Count - 1)
                            {
                                throw new IndexOutOfRangeException();
                            }
                            this.Remove(existingStyle);
                            existingStyle.Changed -= new EventHandler(OnItemChanged);
                        }

                        EnsureList(ref list, index);

                        list[index] = value;
                        nameIndexLookupTable.Add(value.Name, index);
                        value.Changed += new EventHandler(OnItemChanged);

                        // In compatible mode the unique name is generated after the name table was
                        // updated, so an unnamed style is recorded there under its empty or null
                        // name.
                        if (value.Name == null || value.Name.Length == 0)
                        {
                            value.Name = GenerateUniqueName();
                        }
                    }

                    // The old style passed to ItemChanged is null when no entry was displaced.
                    OnItemChanged(existingStyle, value);
                }

                else
                {
                    throw new IndexOutOfRangeException(global::SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + index.ToString());
                }
            }
        }

        int IList.Add(object value)
        {
            if (value is NamedStyle)
            {
                return this.Add((NamedStyle)value);
            }
            else
            {
                throw new ArgumentException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.NamedStyleRequired"), value.GetType().ToString()));
            }
        }

        /// <summary>
        /// Adds to the end of a collection of <see cref="NamedStyle"/>
        /// </summary>
        public virtual void AddRange(System.Collections.ICollection c)
        {
            foreach (object o in c)
            {
                if (o is FarPoint.Win.Spread.NamedStyle)
                {
                    this.Add((FarPoint.Win.Spread.NamedStyle)o);
                }
            }
        }

        /// <summary>
        /// Adds to the end of a collection of <see cref="NamedStyle"/>
        /// </summary>
        public virtual void AddRange(NamedStyle[] array)
        {
            foreach (NamedStyle ns in array)
            {
                this.Add(ns);
            }
        }

        /// <summary>
        /// A style that already has a workbook id belongs to another store, so a clone is added to
        /// avoid sharing one instance and its id between two collections.
        /// </summary>
        internal int AddStyleCopy(NamedStyle style)
        {
            if (style.GetStyleId() >= 0)
                return Add((NamedStyle)style.Clone());
            return Add(style);
        }

        /// <summary>
        /// Adds a <see cref="NamedStyle"/> to a collection.
        /// </summary>
        /// <param name="style"> A <see cref="NamedStyle"/></param>
        /// <returns></returns>
        public virtual int Add(NamedStyle style)
        {
            if (style == null)
            {
                throw new ArgumentNullException("style");
            }
            // Adding a style whose name already exists replaces that entry: the old one is removed
            // first and the new one is appended at the end.
            NamedStyle existingStyle = this.Find(style.Name);

            if (existingStyle != null)
            {
                Remove(existingStyle);
            }
            int index = Count;
            EnsureList(ref list, index);

            if (style.Name == null || style.Name.Length == 0)
            {
                style.Name = GenerateUniqueName();
            }
            string name = style.Name;
            // Handlers are detached before they are attached again so that adding the same
            // instance twice does not subscribe it twice.
            style.Changed -= new EventHandler(OnItemChanged);
            style.ChangeName -= new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
            style.ResetStateID -= new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
            if (!_isCompatible)
            {
                // The style is released from any previous store entry before it is registered
                // again here with a reference count of 1.
                style.RemoveStyle();
                ((StyleInfo)style).MarkSettingNotEmpty(134217728);
                nameToIndexLookupTable[name] = _spreadWorkbook.SetStyleInfo(style, 1);
                // The parent name is saved and set again after SetParentWOReset and the name
                // reassignment, so the chain survives re-registration.
                string prev = style.Parent;
                style.SetParentWOReset(false);
                style.Name = name;
                style.Parent = prev;
                style.IsTemporal_setSsInfoStal(_spreadWorkbook, nameToIndexLookupTable[name],false);
            }
            list[index] = style;
            style.Changed += new EventHandler(OnItemChanged);
            nameIndexLookupTable.Add(name, index);
            style.ChangeName += new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
            style.ResetStateID += new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
            OnItemAdded(style);

            return index;
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            // When the changed style's name is missing from the table, its name was changed, so
            // the whole name-to-position map is rebuilt from the list. The first holder of a
            // duplicate name wins.
            int cnt = this.list.Length;
            string name = ((NamedStyle)sender).Name;
            if (!(nameIndexLookupTable.ContainsKey(name)))
            {
                nameIndexLookupTable.Clear();
                for (int i = 0; i < cnt; i++)
                {
                    if (this.list[i] != null)
                    {
                        string nm = ((NamedStyle)this.list[i]).Name;
                        if (nm != null && nm.Length > 0 && !(nameIndexLookupTable.ContainsKey(nm)))
                        {
                            nameIndexLookupTable.Add(nm, i);
                        }
                    }
                }
            }
            // After a name change the workbook id stays under the old key; this updates it only if
            // the current name is already mapped.
            string styleNameStr = ((NamedStyle)sender).Name;
            if (nameToIndexLookupTable.ContainsKey(styleNameStr))
            {
                this.nameToIndexLookupTable[name] = ((NamedStyle)sender).GetStyleId();
            }
        }

        /// <summary>
        /// A rename is cancelled when the new name already belongs to a style in this collection. A
        /// name found only in the default library is allowed.
        /// </summary>
        void OnStyleNameChanging(object sender, NamedStyle.ChangeNameEventArgs e)
        {
            bool isFromLibray;
            NamedStyle findedStyle = FindStyle(e.NewName, out isFromLibray);
            if (findedStyle != null && !isFromLibray)
            {
                // If the Default Library name being changes has a style
                // defined in this collection then set Cancel = true,
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Moves both table entries from e.StyleName to the style's current name, keeping the same
        /// position and workbook id.
        /// </summary>
        private void OnStyleIDChanged(object sender, NamedStyle.ResetStateIDEventArgs e)
        {
            NamedStyle ns = sender as NamedStyle;
            string old = ns.Name;
            string neww = e.StyleName;

            if (nameIndexLookupTable.ContainsKey(neww))
            {
                int tt = (int)nameIndexLookupTable[neww];
                nameIndexLookupTable.Remove(neww);
                nameIndexLookupTable.Add(old, tt);
            }

            if (nameToIndexLookupTable.ContainsKey(neww))
            {
                int tt = nameToIndexLookupTable[neww];
                nameToIndexLookupTable.Remove(neww);
                nameToIndexLookupTable.Add(old, tt);
            }
        }

        /// <summary>
        /// Adds a <see cref="NamedStyle"/> to a collection.
        /// </summary>
        /// <param name="name"> A <see cref="NamedStyle"/></param>
        /// <param name="parentName">A named <see cref="NamedStyle"/></param>
        /// <returns> A Named style</returns>
        public virtual NamedStyle Add(string name, string parentName)
        {
            NamedStyle existingStyle = this.Find(name);

            if (existingStyle != null)
            {
                Remove(existingStyle);
            }

            NamedStyle style = new NamedStyle(name, parentName);
            if (style.Name == null || style.Name.Length == 0)
            {
                style.Name = GenerateUniqueName();
            }
            Add(style);
            return style;
        }

        /// <summary>
        /// Removes all of the objects from the <see cref="NamedStyleCollection"/>
        /// </summary>
        public virtual void Clear()
        {
            // Count is read before the list is cleared so the loop can still go through the
            // detached old store.
            int iver, count = this.Count;
            if (!(_isCompatible))
            {
                SparseArray2 al = list;
                this.list = null;
                this.nameIndexLookupTable.Clear();
                for (iver = 0; iver < count; iver++)
                {
                    NamedStyle style = (NamedStyle)al[iver];
                    // This indexer throws KeyNotFoundException for a style whose name was never
                    // registered with the workbook.
                    int id = this.nameToIndexLookupTable[style.Name];
                    style.Changed -= new EventHandler(OnItemChanged);
                    style.ChangeName -= new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
                    style.ResetStateID -= new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
                    style.RemoveStyle();
                    OnItemRemoved(style);
                }
                this.nameToIndexLookupTable.Clear();
            }
            else
            {
                SparseArray2 al = list;
                this.list = null;
                this.nameIndexLookupTable.Clear();
                for (iver = 0; iver < count; iver++)
                {
                    NamedStyle style = (NamedStyle)al[iver];
                    OnItemRemoved(style);
                }
            }
        }

        bool IList.Contains(object value)
        {
            return ((value is NamedStyle) && this.Contains((NamedStyle)value));
        }

        /// <summary>
        /// Determines whether a <see cref="NamedStyle"/> 
        /// is in a <see cref="NamedStyleCollection"/>
        /// </summary>
        /// <param name="style"> A <see cref="NamedStyle"/></param>
        /// <returns> A boolean value, True if a named style is in a <see cref="NamedStyleCollection"/>, False otherwise.</returns>
        public virtual bool Contains(NamedStyle style)
        {
            return this.IndexOf(style) > -1;
        }
        int IList.IndexOf(object value)
        {
            if (value is NamedStyle)
            {
                return this.IndexOf((NamedStyle)value);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Determines the index of a specific <see cref="NamedStyle"/> 
        /// in a <see cref="NamedStyleCollection"/> .
        /// </summary>
        /// <param name="style"> A <see cref="NamedStyle"/></param>
        /// <returns> If found it returns its index location otherwise returns -1.</returns>
        public virtual int IndexOf(NamedStyle style)
        {
            if (list == null)
            {
                return -1;
            }
            // Lookup is by name, not by reference, so a different instance with the same name
            // counts as contained and Remove will delete the stored one.
            return IndexOfName(style.Name);
        }

        private int IndexOfName(string stylename)
        {
            if (string.IsNullOrEmpty(stylename))
            {
                return -1;
            }
            if (this.nameIndexLookupTable.Contains(stylename))
            {
                return (int)this.nameIndexLookupTable[stylename];
            }
            else
            {
                return -1;
            }
        }

        void IList.Insert(int index, object value)
        {
            if (value is NamedStyle)
            {
                this.Insert(index, (NamedStyle)value);
            }
            else
            {
                throw new ArgumentException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.NamedStyleRequired"), value.GetType().ToString()));
            }
        }

        /// <summary>
        /// Inserts an element into the <see cref="NamedStyleCollection"/> at the
        /// specified index.
        /// </summary>
        /// <param name="index"> The zero-based index at which value should be inserted.</param>
        /// <param name="style"> The <see cref="NamedStyle"/> to insert </param>
        public virtual void Insert(int index, NamedStyle style)
        {
            if (style == null)
            {
                throw new ArgumentNullException("style");
            }

            int nCount = Count;

            string name = style.Name;

            if (!_isCompatible)
            {
                if ((0 <= index) && (index <= nCount))
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        int oldPos = IndexOfName(name);
                        if (oldPos > -1)
                        {
                            // Removing an earlier entry of the same name shrinks the list. An
                            // index equal to the old count can then be one past the end, and the
                            // insert happens at that position.
                            RemoveAt(oldPos);
                        }
                    }
                    else
                    {
                        name = GenerateUniqueName();
                        style.Name = name;
                    }

                    EnsureList(ref list, index);
                    list.InsertRange(index, 1);

                    // The insert path checks for a null workbook here, unlike Add and the indexer,
                    // which assume one exists when not in compatible mode.
                    if (_spreadWorkbook != null)
                    {
                        nameToIndexLookupTable[name] = _spreadWorkbook.SetStyleInfo(style, 1);
                        style.IsTemporal_setSsInfoStal(_spreadWorkbook, nameToIndexLookupTable[name], false);
                    }
                    list[index] = style;

                    // Keys are copied first because the Hashtable cannot be changed while its key
                    // collection is being enumerated. Every entry at or after index moves down by
                    // one.
                    object[] keys = new object[nameIndexLookupTable.Count];
                    nameIndexLookupTable.Keys.CopyTo(keys, 0);
                    foreach (object key in keys)
                    {
                        if ((int)nameIndexLookupTable[key] >= index)
                        {
                            nameIndexLookupTable[key] = (int)nameIndexLookupTable[key] + 1;
                        }
                    }

                    // The Changed event is raised before the new name is added to the table, so
                    // handlers cannot find the inserted style by name or IndexOf yet.
                    OnItemAdded(style);
                    this.nameIndexLookupTable.Add(name, index);
                    style.Changed += new EventHandler(OnItemChanged);
                }
                else
                {
                    throw new IndexOutOfRangeException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), this.Count.ToString()));
                }
            }
            else
            {
                // In compatible mode a same-named entry is removed before the index is checked, so
                // Count may already be smaller than nCount when the insert happens.
                NamedStyle existingStyle = this.Find(name);

                if (existingStyle != null)
                {
                    Remove(existingStyle);
                }

                if ((0 <= index) && (index <= nCount))
                {
                    if (list == null)
                    {
                        list = new SparseArray2(10);
                    }
                    list.InsertRange(index, 1);

                    if (string.IsNullOrEmpty(name))
                    {
                        style.Name = GenerateUniqueName();
                    }
                    list[index] = style;

                    object[] keys = new object[nameIndexLookupTable.Count];
                    nameIndexLookupTable.Keys.CopyTo(keys, 0);
                    foreach (object key in keys)
                    {
                        if ((int)nameIndexLookupTable[key] >= index)
                        {
                            nameIndexLookupTable[key] = (int)nameIndexLookupTable[key] + 1;
                        }
                    }

                    OnItemAdded(style);
                    this.nameIndexLookupTable.Add(style.Name, index);
                    style.Changed += new EventHandler(OnItemChanged);
                }
                else
                {
                    throw new IndexOutOfRangeException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), this.Count.ToString()));
                }
            }
        }

        void IList.Remove(object value)
        {
            if (value is NamedStyle)
            {
                this.Remove((NamedStyle)value);
            }
            else
            {
                throw new ArgumentException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.NamedStyleRequired"), value.GetType().ToString()));
            }
        }

        /// <summary>
        ///  Removes the specified <see cref="NamedStyle"/> from
        ///  a collection. 
        /// </summary>
        /// <param name="style"> The <see cref="NamedStyle"/> to remove </param>
        public virtual void Remove(NamedStyle style)
        {
            int index = this.IndexOf(style);
            if (index > -1)
            {
                this.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the object from the <see cref="NamedStyleCollection"/> at
        /// the specified index.
        /// </summary>
        /// <param name="index"> The zero-based index of the element to remove.</param>
        public virtual void RemoveAt(int index)
        {
            if ((0 <= index) && (index < Count))
            {
                if (!_isCompatible)
                {
                    NamedStyle style = (NamedStyle)list[index];
                    string name = style.Name;
                    style.RemoveStyle();
                    this.nameToIndexLookupTable.Remove(name);
                    nameIndexLookupTable.Remove(name);
                    style.ChangeName -= new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
                    style.ResetStateID -= new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
                    style.Changed -= new EventHandler(OnItemChanged);
                    list.RemoveRange(index, 1);
                    OnItemRemoved(style);
                }
                else
                {
                    NamedStyle style = (NamedStyle)list[index];

                    style.Changed -= new EventHandler(OnItemChanged);

                    list.RemoveRange(index, 1);

                    OnItemRemoved(style);
                }

                // After a removal every later position shifts by one, so the name-to-position map
                // is rebuilt from the list instead of being patched.
                nameIndexLookupTable.Clear();

                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i] != null)
                    {
                        string key = ((NamedStyle)list[i]).Name;
                        if (key != null && key.Length > 0)
                        {
                            nameIndexLookupTable.Add(key, i);
                        }
                    }
                }
            }
            else
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), this.Count.ToString()));
            }
        }

        /// <summary>
        /// Returns an Enumerator that can iterate through 
        /// a collection.
        /// </summary>
        /// <returns> Return An <see cref="IEnumerator"/>.</returns>
        public virtual IEnumerator GetEnumerator()
        {
            if (list != null)
            {
                // Enumeration follows SparseArray2's reverse enumerator, so foreach order does not
                // have to match index order.
                return list.GetReverseEnumerator();
            }
            else
            {
                return new NamedStyle[] { }.GetEnumerator();
            }
        }

        /// <summary>
        /// This event occurs when the <see cref="NamedStyleCollection"/> instance changes in any way.
        /// </summary>
        public event NamedStyleCollectionEventHandler Changed;

        private void OnItemChanged(NamedStyle oldStyle, NamedStyle newStyle)
        {
            OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemChanged, oldStyle, newStyle));
        }
        private void OnItemAdded(NamedStyle style)
        {
            OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemAdded, null, style));
        }
        private void OnItemRemoved(NamedStyle style)
        {
            OnChanged(new NamedStyleCollectionEventArgs(NamedStyleCollectionEventType.ItemRemoved, style, null));
        }

        /// <summary>
        /// Inserts an event handler for <see cref="FarPoint.Win.Spread.NamedStyleCollection.Changed"/> .
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnChanged(NamedStyleCollectionEventArgs e)
        {
            // Sheet style caches in the workbook are cleared before handlers run, so handlers that
            // read composed styles do not see stale results.
            if (_spreadWorkbook != null)
            {
                ((RalraNoWorkbook)_spreadWorkbook).ClearCachedSheetStyles(false);
            }

            // Announce to sheets that style or styles have changed.
            AdvanceChangeStamp();

            if (Changed != null)
            {
                Changed(this, e);
            }

            if (_spreadWorkbook != null && _spreadWorkbook.WorkbookSet != null)
            {
                SpreadWorksheetAdapter ss;
                if ((ss = _spreadWorkbook.ActiveSheet as SpreadWorksheetAdapter) != null)
                {
                    // The active view's model cache is reset in full, with -1 meaning all rows and
                    // columns, because a style change can affect any cell.
                    ss.ActiveView?.ResetModelCache(-1, -1, -1, -1, 0, 0);
                }
            }
        }

        /// <summary>
        /// Only re-points each style at the new workbook. Store ids and reference counts are left
        /// unchanged, so the ids must already be valid in spreadBook.
        /// </summary>
        internal void SetWorkbook(GrapeCity.Spreadsheet.Win.SpreadWorkbook spreadBook)
        {
            if (_spreadWorkbook != spreadBook)
            {
                _spreadWorkbook = spreadBook;
                if (list != null)
                {
                    for (int i = 0, count = list.UsedLength; i < count; i++)
                    {
                        NamedStyle style = (NamedStyle)list[i];
                        if (style != null)
                            style._spreadWorkbook = spreadBook;
                    }
                }
            }
        }

        /// <summary>
        /// pos maps each style's old store id to its id in workBook; it must cover every id in use.
        /// Each style is replaced by a fresh NamedStyle bound to the new id, so references to the
        /// old instances become detached.
        /// </summary>
        internal void RemapWorkbook(GrapeCity.Spreadsheet.Win.SpreadWorkbook workBook, int[] pos)
        {
            if (_spreadWorkbook != workBook)
            {
                _spreadWorkbook = workBook;
                nameToIndexLookupTable.Clear();

                if (list != null)
                {
                    for (int i = 0, count = list.UsedLength; i < count; i++)
                    {
                        NamedStyle style = (NamedStyle)list[i];
                        if (style != null)
                        {
                            // The mapped id gets one extra reference count for this collection's
                            // hold on it.
                            int iid = pos[style.GetStyleId()];
                            _spreadWorkbook.IncreaseRefCount(iid);
                            string pName = style.Parent;
                            string name = style.Name;
                            style.Changed -= new EventHandler(OnItemChanged);
                            style.ChangeName -= new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
                            style.ResetStateID -= new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
                            style = new NamedStyle();
                            style.Name = name;
                            style.Parent = pName;
                            style.IsTemporal_setSsInfoStal(_spreadWorkbook, iid,true);
                            nameToIndexLookupTable[style.Name] = iid;
                            list[i] = style;
                            style.Changed += new EventHandler(OnItemChanged);
                            style.ChangeName += new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
                            style.ResetStateID += new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases every style from the current store, binds the collection to ss with a reference
        /// count of 1 each, and returns the previous workbook. Passing null switches to compatible
        /// mode.
        /// </summary>
        internal GrapeCity.Spreadsheet.Workbook SwapWorkbook(GrapeCity.Spreadsheet.Win.SpreadWorkbook ss)
        {
            if (ss==_spreadWorkbook)
                return _spreadWorkbook;

            GrapeCity.Spreadsheet.Workbook rtn = _spreadWorkbook;
            DetachWorkbook();
            _spreadWorkbook = ss;
            _isCompatible = _spreadWorkbook == null;
            nameToIndexLookupTable = new Dictionary<string, int>();
            if (_spreadWorkbook != null)
            {
                for (int i = 0, count = Count; i < count; i++)
                {
                    NamedStyle style = (NamedStyle)list[i];
                    string name = style.Name;
                    this.nameToIndexLookupTable[name] = _spreadWorkbook.SetStyleInfo(style, 1);
                    style.IsTemporal_setSsInfoStal(_spreadWorkbook, nameToIndexLookupTable[name], false);
                }
            }
            return rtn;
        }


        /// <summary>
        /// Handlers are detached before RemoveStyle and attached again after, so events raised
        /// while releasing are not handled by this collection. The styles stay in the list.
        /// </summary>
        internal void DetachWorkbook()
        {
            if (_spreadWorkbook != null)
            {
                for (int i = 0, count = Count; i < count; i++)
                {
                    NamedStyle style = (NamedStyle)this.list[i];
                    style.Changed -= new EventHandler(OnItemChanged);
                    style.ChangeName -= new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
                    style.ResetStateID -= new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
                    style.RemoveStyle();
                    style.Changed += new EventHandler(OnItemChanged);
                    style.ChangeName += new NamedStyle.ChangeNameEventHandler(OnStyleNameChanging);
                    style.ResetStateID += new NamedStyle.ResetStateIDEventHandler(OnStyleIDChanged);
                }
                nameToIndexLookupTable.Clear();
                _spreadWorkbook = null;
                _isCompatible = true;
            }
        }



        /// <summary>
        /// DefaultStyles is a shared static library that FindStyle falls back to for names not in
        /// this collection.
        /// </summary>
        [NonSerialized()]
        /// <summary>
        /// Gets the Named Styles list used by a spreadsheet.
        /// </summary>
        public static readonly DefaultStyleCollection DefaultStyles = new DefaultStyleCollection();

        private static long _changeVersion = 0;




        internal class NamedStyleCollectionInjector : IDeserializeInjector
        {
            private RalraNoWorkbook _sheet;

            public NamedStyleCollectionInjector(RalraNoWorkbook sheet)
            {
                _sheet = sheet;
            }

            /// <summary>
            /// The deserialized value is ignored; a new empty collection bound to the workbook is
            /// returned for the loader to fill.
            /// </summary>
            public object Preprocess(object value)
            {
                return new NamedStyleCollection((GrapeCity.Spreadsheet.Win.SpreadWorkbook)_sheet);
            }
        }

    } // end of class NamedStyleCollection

    /// <summary>
    /// Represents a collection of NamedStyle objects for a spread sheet but does not
    /// include any of the current system named styles.
    /// </summary>
    [TypeConverter(typeof(global::SerializeSupportConverter))]
    [Serializable()]
    public class SaveNamedStyleCollection : ISerializeSupport
    {
        NamedStyleCollection _nsc;
        /// <summary>
        /// Default constructor for SaveNamedStyleCollection object
        /// </summary>
        public SaveNamedStyleCollection()
        {
        }

        /// <summary>
        ///  Constructor for SaveNamedStyleCollection object.
        /// </summary>
        /// <param name="nsc"> To Serialize and reform the NamedStyleCollection
        /// </param>
        public SaveNamedStyleCollection(NamedStyleCollection nsc)
        {
            this._nsc = nsc;
        }

        /// <summary>
        /// Gets or sets the value of NamedStyleCollection.
        /// </summary>
        public NamedStyleCollection NamedStyles
        {
            get
            {
                return this._nsc;
            }
            set
            {
                this._nsc = value;
            }
        }

        /// <summary>
        /// It serializes.
        /// </summary>
        /// <param name="w">The System.Xml.XmlTextWriter to which you want to serialize the object.</param>
        /// <returns>True if a collection is set and was serialized, false otherwise.</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Returns false when no collection is set, so an empty wrapper writes nothing.
            if (this._nsc != null && this._nsc.Serialize(w))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// It de-serializes.
        /// </summary>
        /// <param name="r">The System.Xml.XmlNodeReader from which to deserialize the object.</param>
        /// <returns>Always True</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // When no collection is set, a new unbound, compatible-mode collection is created to
            // receive the loaded styles.
            if (this._nsc == null)
            {
                this._nsc = new NamedStyleCollection();
            }

            return this._nsc.Deserialize(r);
        }

    } // end of class SaveNamedStyleCollection
}
