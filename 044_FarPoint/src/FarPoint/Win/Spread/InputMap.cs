using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>Maps keystrokes to action map keys, with an optional parent map.</summary>
    [Serializable]
    public class InputMap : ISerializable, ISerializeSupport
    {
        private InputMap parent = null;

        [NonSerialized()]
        private bool isDefaultMap = false;
        private const int saveVersion = 0;

        bool isParentDefault = false;

        /// <summary>Inputmap</summary>
        public InputMap() : this(false)
        {
        }
        
        [Serializable]
        class KeyBinding : ICloneable
        {
            private Keystroke key;
            private object value;

            public KeyBinding(Keystroke key, object value)
            {
                this.key = key;
                this.value = value;
            }
            public KeyBinding()
            {
            }
            public Keystroke Key
            {
                get { return key; }
            }
            public object Action
            {
                get
                {
                    return value;
                }
                set
                {
                    this.value = value;
                }
            }

            public object Duplicate()
            {
                // The copy is shallow: both entries share the same Keystroke and action objects.
                KeyBinding entry = new KeyBinding();
                entry.key = key;
                entry.value = value;
                return entry;
            }

            internal bool WriteXml(XmlTextWriter w)
            {
                w.WriteStartElement("Entry");
                w.WriteStartElement("Key");
                w.WriteAttributeString("KeyCode",XmlConvert.ToString((int)key.KeyCode));
                w.WriteAttributeString("Modifiers",XmlConvert.ToString((int)key.Modifiers));
                // KeyChar is written only when it is not '\0', so reading treats a missing
                // attribute as '\0' and rebuilds the keystroke from KeyCode and Modifiers.
                if (key.KeyChar != '\0')
                    w.WriteAttributeString("KeyChar",XmlConvert.ToString(key.KeyChar));
                w.WriteAttributeString("OnKeyRelease",XmlConvert.ToString(key.OnKeyRelease ));

                w.WriteEndElement();
                // The action is saved as its ToString() text, so after XML reading every action is
                // a string, whatever type it was before saving. A null action would throw here.
                Serializer.SerializeString(value.ToString(),"Value",w);
                w.WriteEndElement();
                return true;
            }
            internal bool ReadXml(XmlNodeReader r)
            {
                bool needRead = true;

                if (r.IsEmptyElement) return true;
                // needRead stays true throughout, so each pass reads the next node; the loop ends
                // at the first end element, which closes Key or Value before Entry's own end tag
                // is reached.
                while (needRead?r.Read():true)
                {
                    needRead = true;
                    switch (r.NodeType)
                    {
                        case XmlNodeType.EndElement:
                            return true;
                        case XmlNodeType.Element:
                            if (r.Name.Equals("Key"))
                            {
                                System.Windows.Forms.Keys KeyCode = System.Windows.Forms.Keys.None;
                                System.Windows.Forms.Keys Modifiers = System.Windows.Forms.Keys.None;
                                char KeyChar = '\0';
                                bool OnKeyRelease = false;
                                while(r.MoveToNextAttribute())
                                {
                                    switch(r.Name)
                                    {
                                        case "KeyCode":
                                            KeyCode = (System.Windows.Forms.Keys) XmlConvert.ToInt32(r.Value);
                                            break;
                                        case "Modifiers":
                                            Modifiers = (System.Windows.Forms.Keys) XmlConvert.ToInt32(r.Value);
                                            break;
                                        case "KeyChar":
                                            KeyChar = XmlConvert.ToChar(r.Value);
                                            break;
                                        case "OnKeyRelease":
                                            OnKeyRelease = XmlConvert.ToBoolean(r.Value);
                                            break;

                                    }
                                    // This runs once per attribute, so the keystroke is rebuilt
                                    // after each one; only the value after the last attribute
                                    // counts. A nonzero KeyChar wins, and KeyCode, Modifiers and
                                    // OnKeyRelease are then dropped.
                                    if (KeyChar != '\0')
                                        key = new Keystroke(KeyChar);
                                    else
                                        key = new Keystroke(KeyCode,Modifiers,OnKeyRelease);
                                }
                            }
                            break;
                        case XmlNodeType.Text:
                            // A text node anywhere inside Entry sets the action to that string.
                            value = Serializer.DeserializeString(r);
                            break;
                    }
                }
                return true;
            }

            object ICloneable.Clone()
            {
                return Duplicate();
            }
        }
        System.Collections.ArrayList table = new System.Collections.ArrayList();

        #region Constructors

        internal InputMap(bool doDefaultMap)
        {
            this.isDefaultMap = doDefaultMap;
        }

        /// <summary>Constructs an InputMap.</summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected InputMap(SerializationInfo info, StreamingContext context)
        {
            // The version is read but not used. The key must exist, or GetInt32 throws.
            int saveVersion = info.GetInt32("InputMap_saveVersion");

            parent = (InputMap)info.GetValue("parent", typeof(InputMap));
            // isDefaultMap is [NonSerialized] and is not restored, so a deserialized map is always
            // false for it. isParentDefault is not saved either.
            KeyBinding[] savedTable = (KeyBinding[])info.GetValue("entries", typeof(KeyBinding[]));
            table = new System.Collections.ArrayList(savedTable);
        }
        #endregion

        /// <summary>Gets the objet that represents serialization of this instance.</summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            info.AddValue("InputMap_saveVersion", saveVersion);
            info.AddValue("parent", parent);
            // The entries are saved as a typed array rather than the ArrayList, and the
            // constructor wraps that array again in a new ArrayList.
            KeyBinding[] savedTable = new KeyBinding[table.Count];
            table.CopyTo(savedTable);
            info.AddValue("entries", savedTable);
        }
        #region Enable lookup of the parent chain

        /// <summary>Returns an array of all of the keystrokes in the keymap parent chain.</summary>
        public Keystroke[] AllKeys()
        {
            Keystroke[] retValue = null;
            InputMap map = this;
            int total = 0;
            int num2 = 0;
            while (map != null)
            {
                // First pass sizes the array so that it can be filled in one second pass. A parent
                // chain that loops would never end here.
                total += map.table.Count;
                map = map.Parent;
            }
            retValue = new Keystroke[total];
            map = this;
            while (map != null)
            {
                for (int i = 0; i < map.table.Count; i++)
                {
                    // Local keys come first, then each parent's keys in order. A keystroke
                    // overridden locally appears again for each parent that also maps it, so
                    // duplicates are possible.
                    retValue[num2++] = ((KeyBinding)map.table[i]).Key;
                }
                map = map.Parent;
            }
            return retValue;
        }
        #endregion

        #region Locally defined functionality

        /// ----------------------------------------------------------------------------------
        /// <summary>
        /// Gets an array containing all of the keystrokes in the keymap without the parent.
        /// </summary>
        /// <returns>Array of local keystroke used as keys in the
        /// InputMap.</returns>	
        /// ----------------------------------------------------------------------------------
        public Keystroke[] Keys()
        {
            Keystroke[] keystrokeArray = new Keystroke[table.Count];
            for (int i = 0; i < table.Count; i++)
            {
                keystrokeArray[i] = ((KeyBinding)table[i]).Key;
            }
            return keystrokeArray;
        }

        /// <summary>
        /// Gets the parent InputMap, or <b>null</b> if this map
        /// does not have a parent.
        /// </summary>
        /// <value><b>null</b> if this map does not have a parent.</value>
        /// <returns>Returns the parent InputMap, or <b>null</b> if this map.</returns>
        /// <remarks>Can be used for chaining together groups of mappings.</remarks>
        public InputMap Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        /// <summary>
        /// Gets the number of entries in the <b>InputMap</b> itself, not including entries of
        /// the parent maps.
        /// </summary>
        /// <value>The number of entries in the <B>InputMap</B> itself.</value>
        public int Size
        {
            get
            {
                return table.Count;
            }
        }

        /// <summary>
        /// Removes all of the entries in this InputMap; the entries of the parent InputMaps
        /// are kept.
        /// </summary>
        public void Clear()
        {
            table.Clear();
        }

        /// <summary>Gets the object that the specified keystroke is mapped to.</summary>
        /// <param name="keystroke">The specified keystroke whose mapped object gets retrieved.</param>
        /// <returns>An object that the specified keystroke is mapped to.</returns>
        /// <remarks>The specified keystroke can be found locally or in a parent map-if it was not
        /// found locally.</remarks>
        public object Get(Keystroke keystroke)
        {
            bool dummy;
            return FindAction(keystroke, out dummy);
        }

        internal object FindAction(Keystroke keystroke, out bool isDefaultMap)
        {
            for (int i = 0; i < table.Count; i++)
            {
                KeyBinding entry = (KeyBinding)table[i];
                // This is the == operator, while the Matching variants use Keystroke.Equals. The
                // two may compare differently, so each caller picks one on purpose.
                if (keystroke == entry.Key)
                {
                    // The flag reports the isDefaultMap of the map that holds the match, not of
                    // the map first asked.
                    isDefaultMap = this.isDefaultMap; // check for Default Map selection
                    return entry.Action;
                }
            }

            if (this.parent != null)
            {
                return this.parent.FindAction(keystroke, out isDefaultMap);
            }
            // When no map in the chain has the keystroke, the result is null and the flag is
            // false.
            isDefaultMap = false;
            return null;
        }

        internal object FindMatchingAction(Keystroke keystroke)
        {
            for (int i = 0; i < table.Count; i++)
            {
                KeyBinding entry = (KeyBinding)table[i];
                if (Keystroke.Equals(keystroke, entry.Key))
                {
                    return entry.Action;
                }
            }

            if (this.parent != null)
                return this.parent.FindMatchingAction(keystroke);

            return null;
        }

        /// <summary>
        /// Adds a mapping from the specified key to the specified value.
        /// If value is null, just remove the entry from the table.
        /// </summary>
        /// <remarks>
        /// First it will replace any previous entry with the same keystroke.
        /// </remarks>
        /// <param name="keystroke">The keystroke to be mapped.</param>
        /// <param name="actionMapKey">The ActionMap key that the keystroke is mapped to.</param>
        public void Put(Keystroke keystroke, object actionMapKey)
        {
            for (int i = 0; i < table.Count; i++)
            {
                KeyBinding entry = (KeyBinding)table[i];
                // At most one entry per keystroke is kept, since an existing match is replaced or
                // removed and the method returns.
                if (keystroke == entry.Key)
                {
                    if (actionMapKey != null)
                        entry.Action = actionMapKey;
                    else
                        table.RemoveAt(i);
                    return;
                }
            }

            // A null action for a keystroke that is not present does nothing, so null never gets
            // stored as a mapping.
            if (actionMapKey != null)
                table.Add(new KeyBinding(keystroke, actionMapKey));
        }

        internal void PutMatching(Keystroke k, object v)
        {
            for (int i = 0; i < table.Count; i++)
            {
                KeyBinding entry = (KeyBinding)table[i];
                if (Keystroke.Equals(k, entry.Key))
                {
                    if (v != null)
                        entry.Action = v;
                    else
                        table.RemoveAt(i);
                    return;
                }
            }

            if (v != null)
                table.Add(new KeyBinding(k, v));
        }

        /// <summary>Removes the mapping for the specified keystroke.</summary>
        /// <remarks>Only the mappings of this InputMap are searched; the parent InputMap
        /// is not changed.</remarks>
        public void Remove(Keystroke keystroke)
        {
            for (int i = 0; i < table.Count; i++)
            {
                KeyBinding entry = (KeyBinding)table[i];
                if (keystroke == entry.Key)
                {
                    table.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// removedSomething is never reset here. The caller must start it as false, and it then
        /// becomes true if any level in the chain removed an entry.
        /// </summary>
        internal bool RemoveMatching(Keystroke k, object v, bool doRecurseCheck, ref bool removedSomething)
        {
            for (int i = 0; i < this.table.Count; i++)
            {
                KeyBinding entry = (KeyBinding)this.table[i];
                bool valueMatch = false;
                // Strings are compared by value so that actions read back from XML, which are new
                // string instances, still match. Other actions must be the same reference.
                if (v is string && entry.Action is string)
                    valueMatch = ((string)v).Equals((string)entry.Action);
                else
                    valueMatch = (v == entry.Action);
                if ((Keystroke.Equals(k, entry.Key) &&
                    valueMatch))
                {
                    this.table.RemoveAt(i);
                    removedSomething = true;
                    // Only the first match in each map is removed. With doRecurseCheck, each
                    // parent is also searched, so one call can remove one entry per level.
                    break;
                }
            }
            if (doRecurseCheck && this.Parent != null)
            {
                this.Parent.RemoveMatching(k, v, doRecurseCheck, ref removedSomething);
            }
            return removedSomething;
        }

        internal InputMap DeepCopy()
        {
            // The copy always has isDefaultMap false, and IsParentDefault is not copied.
            InputMap newMap = new InputMap();

            for (int i = 0; i < table.Count; i++)
                newMap.table.Add((((KeyBinding)table[i]).Duplicate() as KeyBinding));

            // The whole parent chain is copied too, so changing the copy's parents never touches
            // the original's.
            if (Parent != null)
                newMap.Parent = Parent.DeepCopy();

            return newMap;

        }

        internal bool IsParentDefault
        {
            get
            {
                return isParentDefault;
            }
            set
            {
                isParentDefault = value;
            }
        }
        #endregion
        #region ISerializeSupport Members
        /// <summary>Serializes the data in this object.</summary>
        /// <param name="w">An xml serialization writer for capturing the state of this object.</param>
        public bool Serialize(XmlTextWriter w)
        {
            // When the parent is the default map only a flag is written; the parent itself is not
            // saved, and the reader is expected to attach it.
            if (isParentDefault)
            {
                w.WriteAttributeString("IsParentDefault", "True");
            }
            else if (parent != null)
            {
                Serializer.SerializeObject(parent, "Parent", w);
            }
            foreach (KeyBinding x in table)
                x.WriteXml(w);
            return true;
        }
        /// <summary>Deserializes the data in this object.</summary>
        /// <param name="r">An xml serialization reader for restoring the state of this object.</param>
        public bool Deserialize(XmlNodeReader r)
        {
            bool needRead = true;
            int depth = r.Depth;
            // The attribute is read before moving off the start element, because GetAttribute
            // works on the current element only.
            isParentDefault = (r.GetAttribute("IsParentDefault") == "True");
            // An empty element holds no entries or parent, so there is nothing more to read.
            if (r.IsEmptyElement) return true;
            // Reading stops at the end element that closes this map's own start element.
            while (needRead ? r.Read( ): true)
            {
                needRead = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.EndElement:
                        if (r.Depth == depth)
                            return true;
                        break;
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Entry"))
                        {
                            KeyBinding entry = new KeyBinding( );
                            entry.ReadXml(r);
                            table.Add(entry);
                            // ReadXml leaves the reader on an end element inside Entry, so the
                            // next Read continues from there.
                            needRead = false;
                        }
                        else if (!isParentDefault)
                        {
                            if (r.Name.Equals("Parent"))
                            {
                                parent = (InputMap)Serializer.CreateObjectInstanceAndDeserialize(r,typeof(InputMap));
                                // needRead is cleared only after a parent has been created, on the
                                // view that deserializing moved the reader on. When the result is
                                // null, the loop reads forward normally.
                                if ( parent != null )
                                    needRead = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion
    }

}
