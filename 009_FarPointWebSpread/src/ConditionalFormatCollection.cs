using System;
using System.Collections;
using System.Xml;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The conditional formats of one cell, row or column, in the order they are tried.
	/// </summary>
	[Serializable]
	public class ConditionalFormatCollection
	{
		private ArrayList items = new ArrayList();

		public ConditionalFormatCollection()
		{
		}

		public int Count
		{
			get { return items.Count; }
		}

		public ConditionalFormat this[int index]
		{
			get { return (ConditionalFormat)items[index]; }
		}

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

		public object[] ToArray()
		{
			return items.ToArray();
		}

		/// <summary>
		/// Tells every format the cell, row or column it belongs to.
		/// </summary>
		internal void SetCellRef(int row, int column)
		{
			foreach (ConditionalFormat format in items)
				format.SetCellRef(row, column);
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
		/// left after that element.
		/// </summary>
		public bool Deserialize(XmlNodeReader r, int row, int column)
		{
			XmlNode node = CellTypeXml.Read(r);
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
				format.SetCellRef(row, column);
				items.Add(format);
			}
			return true;
		}
	}
}
