using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;

namespace FarPoint.Win.Spread
{
	#region InputMap class
	/// <summary>
	/// Maps keystrokes to actions, falling back to a parent InputMap.
	/// </summary>
	[Serializable()] 
		public class InputMap : ISerializable, ISerializeSupport
		{
		#region protected interface
        /// <summary>
        /// Lookups that miss in this map continue in the parent chain. A cycle in that chain would
        /// make lookup, AllKeys and CloneMap recurse without end.
        /// </summary>
        private InputMap parent;
        /// <summary>
        /// Excluded from binary serialization, so a deserialized map always reports fpOwned as
        /// false.
        /// </summary>
        [NonSerialized]
        private bool isCustomMap = false;
        /// <summary>
        /// Written with serialized data. The deserialization constructor reads it but does not yet
        /// branch on it.
        /// </summary>
        private const int SAVEVERSION = 0;
        private  bool isParentDefault;
        #endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of InputMap.
		/// </summary>
        public InputMap()
            : this(false)
		{
		}

        /// <summary>
        /// Holds InputMapEntry items in insertion order. Put keeps at most one entry per keystroke
        /// using ==, but PutMatching and deserialization can add entries that share a key.
        /// </summary>
        private ArrayList map = new ArrayList();


        /// <summary>
        /// When isCustomMap is true, actions found in this map are reported as fpOwned.
        /// </summary>
        internal InputMap(bool isCustomMap)
        {
            this.isCustomMap = isCustomMap;
        }

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
        protected InputMap(SerializationInfo info, StreamingContext context)
		{
            int saveVersion = info.GetInt32("InputMap_saveVersion");
            parent = (InputMap)info.GetValue("parent", typeof(InputMap));
            InputMapEntry[] entries = (InputMapEntry[])info.GetValue("entries", typeof(InputMapEntry[]));

            // The entries from the stream are used as they are. Fields missing from the stream,
            // such as isParentDefault, keep their default values.
            map = new ArrayList(entries);
        }

        /// <summary>
        /// populates serialization info for this object
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("InputMap_saveVersion", SAVEVERSION);
            info.AddValue("parent", parent);
            InputMapEntry[] entryArray = new InputMapEntry[map.Count];
            map.CopyTo(entryArray);
            info.AddValue("entries", entryArray);
        }

		#endregion

		#region Methods
		
		/// <summary>
		/// Return array of all the keys that have inputs bindings that can be used by components
		/// that use this InputMap. Note that the actionId will not be dereferenced in the ActionMap,
		/// so the receiver should make sure to correctly interpret actionId, for example testing for 
		/// null. This returns keys from this maps parent after the eies from this map.
		/// </summary>
		/// <returns>all Keystrokes that have input bindings in this map and it's parent</returns>
		public Keystroke[] AllKeys()
		{
			Keystroke[] keys = null;
			int count = 0;
			int counter = 0;

			for(InputMap current = this; current != null; current = current.Parent)
			{
				// The first pass sizes the array. For example, a map with 3 entries whose parent
				// has 5 gives 8 slots.
				count += current.map.Count;
			}

			// The result can contain duplicates when a child entry overrides a parent key. The
			// child's key comes first.
			keys = new Keystroke[count];
			for(InputMap current = this; current != null; current = current.Parent)
			{
                for (int i = 0; i < current.map.Count; i++)
                {
                    keys[counter++] = ((InputMapEntry)current.map[i]).Key;
                }
            }
            /// End 39687 ///
			return keys;
		}


		/// <summary>
		/// Return the keys that are explicitly defined in this InputMap.
		/// </summary>
		/// <returns>IInputMap[]</returns>
		public Keystroke[] Keys()
		{
			// Only this map's own keys are returned, in insertion order. Parent keys are left out.
			Keystroke[] keys = new Keystroke[map.Count];

            for (int i = 0; i < map.Count; i++)
            {
                keys[i] = ((InputMapEntry)map[i]).Key;
            }
            return keys;

        }


		/// <summary>
		/// Gets or sets the parent InputMap.
		/// </summary>
		/// <value>InputMap</value>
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
		/// Gets the number of explicit mounts defined using Put(Keystroke, Object)
		/// </summary>
		/// <value>integer count</value>
		public int Size
		{
			get
			{
				return map.Count;
			}
		}


		/// <summary>
		/// Removes all entries in InputMaps.
		/// </summary>
		public void Clear()
		{
			map.Clear();
		}


		/// <summary>
		/// Returns the binding for keystroke.
		/// </summary>
		/// <param name="keystroke">the keystroke</param>
		/// <returns>the binding for keystroke, null if there is no explicit
		/// mapping</returns>
		public object Get(Keystroke keystroke)
		{
			// The ownership flag is not needed by public callers, so it is discarded.
			bool dummy_local;
			return FindAction(keystroke, out dummy_local);
		}


		/// <summary>
		/// Returns the binding for keystroke. In addition, this version of the method also determines whether the associated
		/// action should only be invoked if the FarPoint control is the recipient of the event.
		/// </summary>
		/// <param name="keystroke">the keystroke</param>
		/// <returns>the binding for keystroke, null if there is no explicit mapping</returns>
		/// <param name="fpOwned">true if the action should be invoked only when the recipient of the event is the FarPoint control.</param>
		internal object FindAction(Keystroke keystroke, out bool fpOwned)
		{
            // The first match wins, so an entry here hides the same key in any parent.
            for (int i = 0; i < map.Count; i++)
            {
                InputMapEntry e = (InputMapEntry)map[i];
                if (keystroke == e.Key)
                {
                    // fpOwned comes from the map that actually holds the entry, so a hit found
                    // through a parent reports that parent's flag.
                    fpOwned = isCustomMap;
                    return e.Action;
                }
            }
			if (parent != null)
			{
				return parent.FindAction(keystroke, out fpOwned);
			}
			// A miss anywhere in the chain returns null with fpOwned set to false.
			fpOwned = false;
			return null;
		}


		/// <summary>
		/// Returns the binding for a KeyStroke that matches the specified KeyStroke
		/// regardless of whether it fires on key release.
		/// </summary>
		/// <param name="keystroke">the KeyStroke</param>
		/// <returns>the binding for the KeyStroke, null if there is no explicit mapping</returns>
		internal object FindMatchingAction(Keystroke keystroke)
		{
            for (int i = 0; i < map.Count; i++)
            {
                InputMapEntry e = (InputMapEntry)map[i];
                // The comparison ignores the key-release flag, so press and release variants of a
                // key match the same entry.
                if (Keystroke.EqualButKeyUp(keystroke, e.Key))
                {
                    return e.Action;
                }
            }

            if(parent == null)
			{
				return null;
			}
			return parent.FindMatchingAction(keystroke);
		}


		/// <summary>
		/// Adds a binding for Keystroke to actionMapKey.
		/// </summary>
        /// <param name="keystroke">the KeyStroke</param>
		/// <param name="actionMapKey">the binding object</param>
		public void Put(Keystroke keystroke, object actionMapKey)
		{
            // A null action removes the existing binding. It does not add a null entry or touch
            // the parent.
            for (int i = 0; i < map.Count; i++)
            {
                InputMapEntry e = (InputMapEntry)map[i];
                if (keystroke == e.Key)
                {
                    if (actionMapKey != null)
                    {
                        e.Action = actionMapKey;
                    }
                    else
                    {
                        map.RemoveAt(i);
                    }
                    return;
                }
            }
            // Passing null for an unmapped keystroke does nothing. A parent binding stays in
            // effect.
            if (null == actionMapKey)
            {
                return;
            }
            map.Add(new InputMapEntry(keystroke, actionMapKey));
		}


		/// <summary>
		/// Adds a binding for specific KeyStroke to actionMapKey.
		/// </summary>
		/// <param name="keystroke">the KeyStroke</param>
		/// <param name="actionMapKey">the binding object</param>
		internal void PutMatching(Keystroke keystroke, object actionMapKey)
		{
            // Like Put, but the lookup ignores the key-release flag, so an existing entry keeps
            // its stored key and only its action is replaced.
            for (int i = 0; i < map.Count; i++)
            {
                InputMapEntry e = (InputMapEntry)map[i];
                if (Keystroke.EqualButKeyUp(keystroke, e.Key))
                {
                    if (actionMapKey != null)
                    {
                        e.Action = actionMapKey;
                    }
                    else
                    {
                        map.RemoveAt(i);
                    }
                    return;
                }
            }
            if (null != actionMapKey)
            {
                map.Add(new InputMapEntry(keystroke, actionMapKey));
            }
        }


		/// <summary>
		/// Removes the binding for keystroke from this object.
		/// </summary>
		/// <param name="keystroke">Keystroke</param>
		public void Remove(Keystroke keystroke)
		{
            for (int i = 0; i < map.Count; i++)
            {
                InputMapEntry e = (InputMapEntry)map[i];
                // Only the first entry with this exact key is removed from this map. Parent maps
                // are left unchanged.
                if (keystroke == e.Key)
                {
                    map.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes all references to the specified action and associated keystroke, and optionally removes references to the action by means
        /// of inherited input maps.
        /// </summary>
        /// <param name="keystroke">Keystroke</param>
        /// <param name="actionMapKey">Object</param>
        internal bool RemoveAction(Keystroke keystroke, object actionMapKey, bool removeInherited, ref bool removedAction)
        {
            // Removes at most one entry from each map in the chain.
            for (int i = 0; i < this.map.Count; i++)
            {
                InputMapEntry e = (InputMapEntry)this.map[i];
                bool equals = false;
                // If the map was loaded from file, the action map key will be the string referring to the action,
                // vs. the action map key itself, so strings are compared by value in order to find the item.
                if (actionMapKey is string && e.Action is string)
                {
                    equals = ((string)actionMapKey).Equals((string)e.Action);
                }
                else
                {
                    // For actions that are not strings, the comparison checks whether both refer
                    // to the same object.
                    equals = (actionMapKey == e.Action);
                }
                if ((Keystroke.EqualButKeyUp(keystroke, e.Key)) && equals)
                {
                    this.map.RemoveAt(i);
                    removedAction = true;
                    break;
                }
            }
            // removedAction is passed by reference through the chain, so a removal at any level
            // makes the result true.
            if (removeInherited && this.Parent != null)
            {
                this.Parent.RemoveAction(keystroke, actionMapKey, removeInherited, ref removedAction);
            }
            return removedAction;
        }

        /// <summary>
        /// clones a copy of this InputMap
        /// </summary>
        /// <returns></returns>
        internal InputMap CloneMap()
        {
            // The new map always has isCustomMap and IsParentDefault set to false, whatever this
            // map's flags are.
            InputMap inpm = new InputMap();
            // copy each entry of this map
            for (int i = 0; i < this.map.Count; i++)
            {
                // Entries are shallow copies. Keystroke and action references are shared with the
                // source map.
                inpm.map.Add( ((InputMapEntry)this.map[i]).Copy() as InputMapEntry);
            }


            if(this.Parent != null)
            {
                // The whole parent chain is deep-cloned, so each clone owns its own ancestors.
                inpm.Parent = this.Parent.CloneMap();
            }
            return inpm;
        }

        internal Boolean IsParentDefault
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

        #region Serialization
        /// <summary>
        /// Serializes the object to a text file.
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public bool Serialize(XmlTextWriter w)
        {
            // A default parent is saved only as a flag and is not written out. Deserialization
            // must then restore the parent from that flag.
            if(this.isParentDefault)
            {
                w.WriteAttributeString("IsParentDefault", "True");
            }
            else
            {
                if (parent != null)
                {
                    Serializer.SerializeObject(parent, "Parent", w);
                }
            }

            // Each entry is written as an Entry element, and its action is saved as a string
            // through ToString. When read back, actions come in as strings.
            foreach (InputMapEntry entry in map)
            {
                entry.WriteXml(w);
            }
            return true;
        }


        /// <summary>
        /// Deserializes the object from a text file.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool Deserialize(XmlNodeReader r)
        {
            bool flgMoveToNode = true;

            // The attribute has to be read before the reader moves off the element. Attributes are
            // no longer reachable after Read.
            this.isParentDefault = (r.GetAttribute("IsParentDefault") == "True");

            if(r.IsEmptyElement)
                return true;

            // After a child reader has already moved the reader forward, flgMoveToNode is false.
            // This skips one Read so the next node is not skipped, and resets the flag to true.
            while (flgMoveToNode ? r.Read() : (flgMoveToNode= true) )
            {
                XmlNodeType nType = r.NodeType;
                switch(nType)
                {
                    case XmlNodeType.Element:
                        if(r.Name.Equals("Entry"))
                        {
                            InputMapEntry entry = new InputMapEntry();
                            entry.ReadXml(r);
                            // Entries are appended without checking for duplicates, so loading
                            // into a map that is not empty keeps the old entries.
                            map.Add(entry);
                            flgMoveToNode = false;
                        }
                        else if ( !this.isParentDefault )
                        {
                            if(r.Name.Equals("Parent"))
                            {
                                Parent = (InputMap)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(InputMap));
                                if (Parent != null)
                                    flgMoveToNode = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion Serialization

        #endregion

        [Serializable()]
        private class InputMapEntry : ICloneable
        {
            public InputMapEntry(Keystroke k, object v)
            {
                this.key = k;
                this.value = v;
            }

            public InputMapEntry()
            {
            }

            public Keystroke Key
            {
                get
                {
                    return key;
                }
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

            /// <summary>
            /// A shallow copy: the key and action references are shared.
            /// </summary>
            public object Copy()
            {
                InputMapEntry e = new InputMapEntry();
                e.key = key;
                e.value = value;
                return e;
            }

            internal bool WriteXml(XmlTextWriter w)
            {
                w.WriteStartElement("Entry");
                w.WriteStartElement("Key");
                // Keys are saved as integer enum values. KeyChar is written only when it is set,
                // and a keystroke built from a character leaves out its key code.
                w.WriteAttributeString("KeyCode", XmlConvert.ToString((int)Key.KeyCode));
                w.WriteAttributeString("Modifiers", XmlConvert.ToString((int)Key.Modifiers));
                if (Key.KeyChar != '\0')
                {
                    w.WriteAttributeString("KeyChar", XmlConvert.ToString(Key.KeyChar));
                }

                w.WriteAttributeString("OnKeyRelease", XmlConvert.ToString(Key.OnKeyRelease));

                w.WriteEndElement();

                // Only the action's string form is kept, so actions that are not strings do not
                // round-trip as the same object.
                Serializer.SerializeString(Action.ToString(), "Value", w);
 
                w.WriteEndElement();

                return true;
            }

            internal bool ReadXml(XmlNodeReader r)
            {
                bool flgMoveToNode = true;

                if (r.IsEmptyElement)
                    return true;

                // This uses the same skip-one-Read pattern as InputMap.Deserialize. The first
                // EndElement ends the entry, which is the closing tag of Key or of Entry.
                while (flgMoveToNode ? r.Read() : (flgMoveToNode = true))
                {
                    XmlNodeType nType = r.NodeType;
                    switch (nType)
                    {
                        case XmlNodeType.EndElement:
                            return true;
                        case XmlNodeType.Element:
                            if (r.Name.Equals("Key"))
                            {
                                Keys modifiers = 0, keyCode = 0;
                                char keyChar = '\0';
                                bool onKeyRelease = false;

                                while (r.MoveToNextAttribute())
                                {
                                    switch (r.Name)
                                    {
                                        case "KeyCode":
                                            keyCode = (Keys)XmlConvert.ToInt32(r.Value);
                                            break;
                                        case "Modifiers":
                                            modifiers = (Keys)XmlConvert.ToInt32(r.Value);
                                            break;
                                        case "KeyChar":
                                            keyChar = XmlConvert.ToChar(r.Value);
                                            break;
                                        case "OnKeyRelease":
                                            onKeyRelease = XmlConvert.ToBoolean(r.Value);
                                            break;
                                    }

                                    // The key is rebuilt after every attribute, so the last
                                    // attribute read decides it. If KeyChar is present, it takes
                                    // precedence over KeyCode and Modifiers.
                                    if (keyChar != '\0')
                                    {
                                        key = new Keystroke(keyChar);
                                    }
                                    else
                                    {
                                       key = new Keystroke(keyCode, modifiers, onKeyRelease);
                                    }
                                }
                            }
                            break;
                        case XmlNodeType.Text:
                            {
                                // Any text node found inside the entry becomes the action string.
                                value = Serializer.DeserializeString(r);
                            }
                            break;
                    }
                }
                return true;
            }


            // Explicit interface implementation required.
            // Implements ICloneable 
            object ICloneable.Clone()
            {
                return this.Copy();
            }

            private Keystroke  key;
            private object value;
        }
    }
	#endregion
}
