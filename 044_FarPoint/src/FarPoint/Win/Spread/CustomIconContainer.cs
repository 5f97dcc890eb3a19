using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a custom icon list.
    /// </summary>
    public sealed class CustomIconContainer : ICanSerializeXml, ISerializeSupport
    {
        /// <summary>
        /// These three collections must stay in step. _names keeps the order, _icons maps name to
        /// icon, and _indexes maps name to its position in _names.
        /// </summary>
        private List<string> _names = new List<string>();
        private Dictionary<string, Icon> _icons = new Dictionary<string, Icon>();
        private Dictionary<string, int> _indexes = new Dictionary<string, int>();

        internal CustomIconContainer()
        {
        }

        /// <summary>
        /// Adds a new image to the list.
        /// </summary>
        /// <param name="name">The name of the icon.</param>
        /// <param name="icon">The icon to add to the list.</param>
        /// <returns>The zero-based index of the icon.</returns>
        public int AddIcon(string name, Icon icon)
        {
            // Names are unique under the default string comparer, so the check is case-sensitive.
            // A null name makes ContainsKey throw.
            if (!_icons.ContainsKey(name))
            {
                _icons.Add(name, icon);
                _names.Add(name);
                _indexes.Add(name, _names.Count - 1);
                return _names.Count - 1;
            }
            // A duplicate name leaves the list unchanged and returns -1 instead of throwing.
            return -1;
        }


        /// <summary>
        /// Inserts an image into the list at the specified index location.
        /// </summary>
        /// <param name="index">The zero-based index at which the image is inserted.</param>
        /// <param name="name">The name of the icon.</param>
        /// <param name="icon">The icon to add to the list.</param>
        public void InsertIcon(int index, string name, Icon icon)
        {
            // A duplicate name is ignored silently, and nothing signals that the insert did not
            // happen.
            if (!_icons.ContainsKey(name))
            {
                // List.Insert throws for an index outside 0..Count before either dictionary is
                // touched, so a bad index leaves all three collections consistent.
                _names.Insert(index, name);
                _icons.Add(name, icon);
                int count = _names.Count;
                // Every name from the insert point onward shifts one place. For example, inserting
                // at 1 into [a,b] gives indexes a=0, x=1, b=2.
                for (int i = index; i < count; i++)
                {
                    _indexes[_names[i]] = i;
                }
            }
        }

        /// <summary>
        /// Gets the number of icons in the list.
        /// </summary>
        /// <value>The number of icons in the list.</value>
        public int Count
        {
            get
            {
                return _names.Count;
            }
        }

        /// <summary>
        /// Gets or sets the icon object with the specified index.
        /// </summary>
        /// <param name="index">The 0-based index of the icon to retrieve.</param>
        /// <returns>The icon object at the specified index.</returns>
        /// <value>The icon to retrieve.</value>
        public Icon this[int index]
        {
            get
            {
                // An index out of range returns null instead of throwing.
                if (index >= 0 && index < Count)
                {
                    return _icons[_names[index]];
                }
                return null;
            }
            set
            {
                // The setter only replaces an existing entry. An out-of-range index is ignored, so
                // it never adds an icon.
                if (index >= 0 && index < Count)
                {
                    _icons[_names[index]] = value;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the icon object with the specified name.
        /// </summary>
        /// <param name="name">The name of the icon to retrieve.</param>
        /// <returns>The icon object with the specified name.</returns>
        /// <value>The icon to retrieve.</value>
        public Icon this[string name]
        {
            get
            {
                if (_icons.ContainsKey(name))
                {
                    return _icons[name];
                }
                return null;
            }
            set
            {
                // Setting an unknown name is ignored. Use AddIcon or InsertIcon to add a new icon.
                if (_icons.ContainsKey(name))
                {
                    _icons[name] = value;
                }
            }
        }

        /// <summary>
        /// Remove an icon with its index from the list.
        /// </summary>
        /// <param name="index">The zero-based index of the icon to remove.</param>
        /// <returns>bool</returns>
        public bool RemoveIcon(int index)
        {
            if (index >= 0 && index < Count)
            {
                _icons.Remove(_names[index]);
                _indexes.Remove(_names[index]);
                _names.RemoveAt(index);
                int count = _names.Count;
                // Names after the removed position move down one place. For example, removing
                // index 0 from [a,b,c] gives b=0 and c=1.
                for (int i = index; i < count; i++)
                {
                    _indexes[_names[i]] = i;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Remove an icon with its name from the list.
        /// </summary>
        /// <param name="name">The name of the icon to remove.</param>
        /// <returns>bool</returns>
        public bool RemoveIcon(string name)
        {
            if (_icons.ContainsKey(name))
            {
                // The index comes from _indexes, so it must be read before the entry is removed.
                int index = _indexes[name];
                _indexes.Remove(name);
                int count = _names.Count;
                // Only entries after the removed one change, each decreasing by 1.
                for (int i = index + 1; i < count; i++)
                {
                    _indexes[_names[i]] = i - 1;
                }
                _names.Remove(name);
                _icons.Remove(name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the list contains a specific icon with the specific name.
        /// </summary>
        /// <param name="name">The name to locate in the list.</param>
        /// <returns>true if value is found in the list; otherwise, false.</returns>
        public bool Contains(string name)
        {
            return _icons.ContainsKey(name);
        }

        /// <summary>
        /// Removes all the reference to the icons.
        /// </summary>
        public void Clear()
        {
            _names.Clear();
            _icons.Clear();
            _indexes.Clear();
        }

        /// <summary>
        /// Returns the icon index with the specified icon name.
        /// </summary>
        /// <param name="name">The name of the icon.</param>
        /// <returns>The zero-based index of the icon.</returns>
        public int GetIndex(string name)
        {
            int index = -1;
            if (_indexes.TryGetValue(name, out index))
            {
                return index;
            }
            return -1;
        }


        /// <summary>
        /// Returns the icon name with the specified icon index.
        /// </summary>
        /// <param name="index">The zero-based index of the icon.</param>
        /// <returns>The name of the icon.</returns>
        public string GetName(int index)
        {
            if (index >= 0 && index < Count)
            {
                return _names[index];
            }
            return null;
        }

        #region ICanSerializeXml and ISerilizeSupport Members

        bool ICanSerializeXml.CanSerializeXml
        {
            get
            {
                return true;
            }
        }

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            // Writes a Name element followed by its Icon, in list order. Deserialize relies on
            // this pairing.
            foreach (string name in _names)
            {
                writer.WriteElementString("Name", name);
                Serializer.SerializeObject(_icons[name], "Icon", writer);
            }
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            bool first = false;
            bool isName = false;
            // The first pass handles the node the reader is already on without advancing. Later
            // passes call Read, and the loop ends when Read returns false.
            while (first ? reader.Read() : ((first = true) && true))
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("Name"))
                        {
                            isName = true;
                        }
                        else if (reader.Name.Equals("Icon"))
                        {
                            // The icon is attached to the most recently read name, so a Name must
                            // come before each Icon.
                            _icons.Add(_names[_names.Count - 1], Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(Icon)) as Icon);
                            // Deserializing the icon has moved the reader on. Resetting first
                            // makes the next pass examine the current node before reading further.
                            first = false;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (isName)
                        {
                            if (reader.Name.Equals("Name"))
                            {
                                isName = false;
                            }
                        }
                        break;
                    case XmlNodeType.Text:
                        if (isName)
                        {
                            // The name's text becomes the key, and its position in the list
                            // becomes its index.
                            string key = reader.Value;
                            _names.Add(key);
                            _indexes[key] = _names.Count - 1;
                        }
                        break;
                }
            }
            return true;
        }

        #endregion
    }
}
