using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides information about a custom image assigned in an IconCfRule.
    /// </summary>
    [Serializable]
    public sealed class CustomImageInfo : ISerializable, ICanSerializeXml, ISerializeSupport
    {
        /// <summary>
        /// -1 means the image is identified by name; an index of 0 or more means it is identified
        /// by index.
        /// </summary>
        int _index = -1;
        string _name;
        /// <summary>
        /// Never assigned, so version 0 is always written and the read is not checked.
        /// </summary>
        int _saveVersion;

        private CustomImageInfo()
        {
        }

        public int Index
        {
            get
            {
                return _index;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Initializes a new instance of the CustomImageInfo class using the specified name.
        /// </summary>
        /// <param name="name">The name of the image.</param>
        /// <exception cref="ArgumentException"><c>name</c> is a null reference.</exception>
        public CustomImageInfo(string name)
        {
            if (name == null)
            {
                throw new ArgumentException("");
            }
            this._name = name;
        }

        /// <summary>
        /// Initializes a new instance of the CustomImageInfo class using the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <exception cref="ArgumentException"><c>index</c> is a negative number.</exception>
        public CustomImageInfo(int index)
        {
            if (index < 0)
            {
                throw new ArgumentException("");
            }
            this._index = index;
        }

        /// <summary>
        /// Determines whether the specified instance of <see cref="CustomImageInfo"/> is equal to the specified value.
        /// </summary>
        /// <param name="obj">The instance to compare with this instance of <see cref="CustomImageInfo"/>.</param>
        /// <returns><c>true</c> if the values of the two instances are equal, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if ((obj != null) && (obj is CustomImageInfo))
            {
                CustomImageInfo other = (CustomImageInfo)obj;
                // Equal only when both index and name match; names use culture-sensitive
                // comparison, matching GetHashCode.
                return _index == other.Index &&
                    string.Equals(_name, other.Name, StringComparison.CurrentCulture);
            }

            return false;
        }

        internal static bool AreEqual(CustomImageInfo a, CustomImageInfo b)
        {
            if (a != null)
            {
                return a.Equals(b);
            }

            // Two nulls count as equal; a null on one side only does not.
            return b == null;
        }

        /// <summary>
        /// Serves as a hash function for a particular type, and is suitable for use in hashing algorithms and data structures such as a hash table.
        /// </summary>
        /// <returns>A hash code for the current <see cref="object"/>.</returns>
        public override int GetHashCode()
        {
            // Uses the same current-culture comparer as Equals, so equal objects hash alike as
            // long as the culture does not change between calls.
            return _index ^ (_name == null ? 0 : StringComparer.CurrentCulture.GetHashCode(_name));
        }

        #region SerializationAndDeserialization

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SaveVersion", _saveVersion);

            info.AddValue("Index", _index);

            info.AddValue("Name", _name);
        }

        internal CustomImageInfo(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("SaveVersion");

            this._index = info.GetInt32("Index");

            this._name = info.GetString("Name");
        }
        #endregion

        #region ICanSerializeXml Members

        bool ICanSerializeXml.CanSerializeXml
        {
            get { return true; }
        }

        bool ISerializeSupport.Serialize(XmlTextWriter xmlTextWriter)
        {
            // Only the identifying part is written: index when not negative, name when set. A
            // missing attribute keeps the -1 or null default on reading.
            if (this._index >= 0)
            {
                xmlTextWriter.WriteAttributeString("Index", this._index.ToString(CultureInfo.InvariantCulture));
            }
            if (this._name != null)
            {
                xmlTextWriter.WriteAttributeString("Name", this._name);
            }
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader)
        {
            if (xmlReader.MoveToAttribute("Index"))
            {
                this._index = XmlConvert.ToInt32(xmlReader.Value);
            }
            if (xmlReader.MoveToAttribute("Name"))
            {
                this._name = xmlReader.Value;
            }
            return true;
        }
        #endregion
    }
}
