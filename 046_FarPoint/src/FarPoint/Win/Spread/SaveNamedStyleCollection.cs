using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Saves the NamedStyleCollection when charging certain properties taking the collection as a paremeter.
    /// </summary>
    [TypeConverter(typeof(XmlSerializeSupportConverter)),Serializable]
    public class SaveNamedStyleCollection : ISerializeSupport
    {
        /// <summary>
        /// The collection being wrapped; it may be null until it is set or loaded.
        /// </summary>
        NamedStyleCollection NS;
        /// <summary>
        /// Creates a new instance of the SaveNamedStyleCollection class.
        /// </summary>
        public SaveNamedStyleCollection()
        {
        }
        /// <summary>
        /// Creates a new instance of the SaveNamedStyleCollection class.
        /// </summary>
        public SaveNamedStyleCollection(NamedStyleCollection nsc)
        {
            NS = nsc;
        }
		/// <summary>
		/// Gets or sets the NamedStyles in the SaveNamedStyleCollection.
		/// </summary>
		public NamedStyleCollection NamedStyles
		{
			get
			{
				return NS;
			}
			set
			{
				NS = value;
			}
		}
        /// <summary>
        /// Serializes the current object to an XML node.
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Returns false when no collection is set, and nothing is written.
            if (NS != null)
            {
                return NS.Serialize(w);
            }
            return false;

        }

        /// <summary>
        /// Deserializes the current object from an XML node.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Creates a collection with no workbook when none is set, so styles loaded this way
            // are not registered with any workbook.
            if (NS == null)
            {
                NS = new NamedStyleCollection();
            }
            return NS.Deserialize(r);
        }

    }
}
