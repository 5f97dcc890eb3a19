using System.Xml;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Reads the element a cell type saved itself into: its child elements, each named after
	/// a property.
	/// </summary>
	internal static class CellTypeXml
	{
		/// <summary>
		/// The element the reader is on; the reader moves on to the node after it.
		/// </summary>
		public static XmlNode Read(XmlNodeReader r)
		{
			if (r.NodeType == XmlNodeType.Attribute)
				r.MoveToElement();
			return new XmlDocument().ReadNode(r);
		}

		/// <summary>
		/// The text of the child element, or null when there is none.
		/// </summary>
		public static string Child(XmlNode node, string name)
		{
			XmlNode child = node == null ? null : node[name];
			return child == null ? null : child.InnerText;
		}

		public static bool Bool(XmlNode node, string name, bool defaultValue)
		{
			string s = Child(node, name);
			return s == null ? defaultValue : XmlConvert.ToBoolean(s.Trim().ToLowerInvariant());
		}

		public static string[] List(XmlNode node, string name)
		{
			XmlNode child = node == null ? null : node[name];
			if (child == null)
				return null;
			System.Collections.ArrayList items = new System.Collections.ArrayList();
			foreach (XmlNode item in child.ChildNodes)
				if (item.NodeType == XmlNodeType.Element)
					items.Add(item.InnerText);
			return (string[])items.ToArray(typeof(string));
		}

		public static void WriteList(XmlTextWriter w, string name, System.Collections.IList items)
		{
			if (items == null || items.Count == 0)
				return;
			w.WriteStartElement(name);
			foreach (object item in items)
				w.WriteElementString("Item", item == null ? string.Empty : item.ToString());
			w.WriteEndElement();
		}
	}
}
