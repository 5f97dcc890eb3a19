using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A style with a name, kept in a NamedStyleCollection and referred to by name from cells,
	/// rows, columns and other styles (their Parent). Every change raises Changed.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class NamedStyle : StyleInfo
	{
		private string name = string.Empty;
		[NonSerialized]
		private EventHandler changed;

		public NamedStyle()
		{
		}

		public NamedStyle(string name)
		{
			this.name = name == null ? string.Empty : name;
		}

		public NamedStyle(string name, string parentName) : base(parentName)
		{
			this.name = name == null ? string.Empty : name;
		}

		/// <summary>
		/// A named style holding the settings of info, with the given parent.
		/// </summary>
		public NamedStyle(string name, string parentName, StyleInfo info) : base(info)
		{
			this.name = name == null ? string.Empty : name;
			Parent = parentName;
		}

		protected NamedStyle(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			name = info.GetString("n");
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("n", name);
		}

		[DefaultValue(null)]
		public string Name
		{
			get { return name; }
			set
			{
				name = value == null ? string.Empty : value;
				OnChanged();
			}
		}

		public event EventHandler Changed
		{
			add { changed += value; }
			remove { changed -= value; }
		}

		protected override void OnChanged()
		{
			base.OnChanged();
			if (changed != null)
				changed(this, EventArgs.Empty);
		}

		public override object Clone()
		{
			NamedStyle s = (NamedStyle)base.Clone();
			s.changed = null;
			return s;
		}

		/// <summary>
		/// Writes the name, then the settings.
		/// </summary>
		public override bool Serialize(XmlTextWriter w)
		{
			Serializer.SerializeString(name, "Name", w);
			return base.Serialize(w);
		}

		/// <summary>
		/// Reads the name, then the settings; the reader is on the style's own element.
		/// </summary>
		public override bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = new XmlDocument().ReadNode(r);
			if (node == null)
				return false;
			XmlNode nameNode = node["Name"];
			if (nameNode != null)
				name = nameNode.InnerText;
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return base.Deserialize(reader);
		}
	}
}
