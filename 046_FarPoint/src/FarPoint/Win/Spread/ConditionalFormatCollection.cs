using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The conditional formats of one cell, row, column or of the sheet, in the order they are tried.
    /// </summary>
    [Serializable]
    public class ConditionalFormatCollection
    {
        private ArrayList items = new ArrayList();

        // The views the worksheet keeps for the conditions of each format (one list per format),
        // built on the first evaluation and deleted when the formats change.
        [NonSerialized]
        internal List<List<GrapeCity.Spreadsheet.ExpressionView>> ExpressionViews;

        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public ConditionalFormatCollection()
        {
        }

        /// <summary>
        /// Gets the number of formats.
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Gets the format at the index.
        /// </summary>
        public ConditionalFormat this[int index]
        {
            get { return (ConditionalFormat)items[index]; }
        }

        /// <summary>
        /// Adds a format after the others.
        /// </summary>
        public void Add(ConditionalFormat format)
        {
            items.Add(format);
        }

        /// <summary>
        /// Adds the formats of another collection after these; a null collection adds nothing.
        /// </summary>
        public void Add(ConditionalFormatCollection formats)
        {
            if (formats != null)
                items.AddRange(formats.items);
        }

        /// <summary>
        /// Tells whether the collection holds the format.
        /// </summary>
        public bool Contains(ConditionalFormat format)
        {
            return items.Contains(format);
        }

        /// <summary>
        /// Removes all the formats.
        /// </summary>
        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// Removes the format at the index.
        /// </summary>
        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        /// <summary>
        /// Enumerates the formats in the order they are tried.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>
        /// Returns the formats as an array of objects.
        /// </summary>
        public object[] ToArray()
        {
            return items.ToArray();
        }

        /// <summary>
        /// Tells every format the cell, row (column -1) or column (row -1) it belongs to, before a
        /// binary save writes their expressions.
        /// </summary>
        internal void PrepareSerialize(int row, int column)
        {
            foreach (ConditionalFormat format in items)
                format.PrepareSerialize(row, column);
        }

        /// <summary>
        /// Writes each format, its conditions unparsed for the given cell.
        /// </summary>
        public bool Serialize(XmlTextWriter w, int row, int column)
        {
            foreach (ConditionalFormat format in items)
                format.Serialize(w, row, column);
            return true;
        }

        /// <summary>
        /// Reads the ConditionalFormat elements of the element the reader is on; the reader is
        /// left on the node after that element.
        /// </summary>
        public bool Deserialize(XmlNodeReader r, int row, int column)
        {
            XmlNode node = new XmlDocument().ReadNode(r);
            if (node == null)
                return false;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element || child.Name != "ConditionalFormat")
                    continue;
                XmlNodeReader reader = new XmlNodeReader(child);
                reader.Read();
                ConditionalFormat format = new ConditionalFormat();
                format.Deserialize(reader);
                format.PrepareSerialize(row, column);
                items.Add(format);
            }
            return true;
        }
    }
}
