using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace FarPoint.Win
{
	/// <summary>
	/// Reads and writes the XML form of the controls, borders and pictures. A value is written
	/// as an element named after the property; an object that saves itself (ISerializeSupport)
	/// is written as an element carrying its type in the "class" attribute (and "assembly" when it
	/// comes from another assembly than the caller's) around its own content. Values that are
	/// null are not written, so reading leaves the property as it was.
	/// </summary>
	public static class Serializer
	{
		private const string ClassAttribute = "class";
		private const string AssemblyAttribute = "assembly";
		private const string ItemElement = "Item";

		#region Strings, enums, colors, numbers

		public static void SerializeString(string value, string name, XmlTextWriter w)
		{
			if (value != null)
			{
				w.WriteElementString(name, value);
			}
		}

		/// <summary>
		/// Reads the text of the element the reader is on and leaves the reader on its end (or on
		/// the element itself when it is empty, which gives "").
		/// </summary>
		public static string DeserializeString(XmlNodeReader r)
		{
			if (r.IsEmptyElement)
			{
				return string.Empty;
			}
			int depth = r.Depth;
			StringBuilder sb = new StringBuilder();
			while (r.Read())
			{
				if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
				{
					break;
				}
				if (r.NodeType == XmlNodeType.Text || r.NodeType == XmlNodeType.CDATA
					|| r.NodeType == XmlNodeType.Whitespace || r.NodeType == XmlNodeType.SignificantWhitespace)
				{
					sb.Append(r.Value);
				}
			}
			return sb.ToString();
		}

		public static void SerializeEnum(Enum value, string name, XmlTextWriter w)
		{
			w.WriteElementString(name, value.ToString());
		}

		/// <summary>
		/// Reads an enum value written by SerializeEnum (names, or a number).
		/// </summary>
		public static object DeserializeEnumValue(string value, Type enumType)
		{
			return Enum.Parse(enumType, value.Trim(), true);
		}

		/// <summary>
		/// Writes a color by name when it has one (known and named colors) and otherwise as
		/// #AARRGGBB; the empty color is written as "Empty".
		/// </summary>
		public static void SerializeColor(Color value, string name, XmlTextWriter w)
		{
			w.WriteElementString(name, ColorToString(value));
		}

		private static string ColorToString(Color value)
		{
			if (value.IsEmpty)
			{
				return "Empty";
			}
			if (value.IsKnownColor || value.IsNamedColor)
			{
				return value.Name;
			}
			return "#" + value.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads a color written by SerializeColor; "a, r, g, b" and "r, g, b" lists are read as
		/// well.
		/// </summary>
		public static Color DeserializeColorValue(string value)
		{
			string s = value.Trim();
			if (s.Length == 0 || s == "Empty")
			{
				return Color.Empty;
			}
			if (s[0] == '#')
			{
				return Color.FromArgb(int.Parse(s.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
			}
			if (s.IndexOf(',') >= 0)
			{
				string[] parts = s.Split(',');
				int[] v = new int[parts.Length];
				for (int i = 0; i < parts.Length; i++)
				{
					v[i] = int.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
				}
				return v.Length == 4 ? Color.FromArgb(v[0], v[1], v[2], v[3]) : Color.FromArgb(v[0], v[1], v[2]);
			}
			return Color.FromName(s);
		}

		/// <summary>
		/// Writes the numbers as Item elements.
		/// </summary>
		public static void SerializeIntArray(int[] values, string name, XmlTextWriter w)
		{
			if (values == null)
			{
				return;
			}
			w.WriteStartElement(name);
			foreach (int v in values)
			{
				w.WriteElementString(ItemElement, v.ToString(CultureInfo.InvariantCulture));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Reads the numbers of the element the reader is on; the reader moves on to the node
		/// after the element. An element with no numbers gives null.
		/// </summary>
		public static int[] DeserializeIntArray(XmlNodeReader r)
		{
			XmlNode node = new XmlDocument().ReadNode(r);
			if (node == null)
			{
				return null;
			}
			System.Collections.Generic.List<int> values = new System.Collections.Generic.List<int>();
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType == XmlNodeType.Element && child.Name == ItemElement)
				{
					values.Add(XmlConvert.ToInt32(child.InnerText.Trim()));
				}
			}
			return values.Count == 0 ? null : values.ToArray();
		}

		#endregion

		#region Fonts and images

		public static void SerializeFont(Font font, string name, XmlTextWriter w)
		{
			if (font == null)
			{
				return;
			}
			w.WriteStartElement(name);
			w.WriteElementString("Name", font.Name);
			w.WriteElementString("Size", font.Size.ToString("R", CultureInfo.InvariantCulture));
			w.WriteElementString("Style", font.Style.ToString());
			w.WriteElementString("Unit", font.Unit.ToString());
			w.WriteElementString("GdiCharSet", font.GdiCharSet.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("GdiVerticalFont", font.GdiVerticalFont.ToString());
			w.WriteEndElement();
		}

		/// <summary>
		/// Builds the font described by the element the reader is on.
		/// </summary>
		public static Font DeserializeFont(XmlNodeReader r)
		{
			if (r == null)
			{
				return null;
			}
			if (r.ReadState == ReadState.Initial)
			{
				r.Read();
			}
			XmlNode node = new XmlDocument().ReadNode(r);
			if (node == null)
			{
				return null;
			}
			string family = Child(node, "Name");
			string size = Child(node, "Size");
			if (family == null || size == null)
			{
				return null;
			}
			FontStyle style = FontStyle.Regular;
			string text = Child(node, "Style");
			if (text != null)
			{
				style = (FontStyle)Enum.Parse(typeof(FontStyle), text, true);
			}
			GraphicsUnit unit = GraphicsUnit.Point;
			text = Child(node, "Unit");
			if (text != null)
			{
				unit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), text, true);
			}
			byte charSet = 1;
			text = Child(node, "GdiCharSet");
			if (text != null)
			{
				charSet = byte.Parse(text, CultureInfo.InvariantCulture);
			}
			bool vertical = false;
			text = Child(node, "GdiVerticalFont");
			if (text != null)
			{
				vertical = XmlConvert.ToBoolean(text.ToLowerInvariant());
			}
			return new Font(family, float.Parse(size, CultureInfo.InvariantCulture), style, unit, charSet, vertical);
		}

		private static string Child(XmlNode node, string name)
		{
			XmlNode child = node[name];
			return child == null ? null : child.InnerText.Trim();
		}

		/// <summary>
		/// Writes an image as base64 PNG data.
		/// </summary>
		public static void SerializeImage(Image image, string name, XmlTextWriter w)
		{
			if (image == null)
			{
				return;
			}
			w.WriteElementString(name, ImageToString(image));
		}

		private static string ImageToString(Image image)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Bitmap copy = new Bitmap(image))
				{
					copy.Save(stream, ImageFormat.Png);
				}
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		/// <summary>
		/// Reads an image written by SerializeImage; empty text gives null.
		/// </summary>
		public static Image DeserializeImage(string value)
		{
			if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
			{
				return null;
			}
			byte[] data = Convert.FromBase64String(value.Trim());
			using (MemoryStream stream = new MemoryStream(data))
			{
				using (Image loaded = Image.FromStream(stream))
				{
					return new Bitmap(loaded);
				}
			}
		}

		#endregion

		#region Objects

		public static void SerializeObject(object value, string name, XmlTextWriter w)
		{
			SerializeObject(value, name, w, Assembly.GetCallingAssembly());
		}

		/// <summary>
		/// Writes value under name: an ISerializeSupport object with its type, anything else as
		/// its invariant text. The assembly is the caller's; types from other assemblies carry
		/// their assembly name.
		/// </summary>
		public static void SerializeObject(object value, string name, XmlTextWriter w, Assembly assembly)
		{
			if (value == null)
			{
				return;
			}
			ISerializeSupport self = value as ISerializeSupport;
			if (self != null)
			{
				Type type = value.GetType();
				w.WriteStartElement(name);
				w.WriteAttributeString(ClassAttribute, type.FullName);
				if (type.Assembly != assembly)
				{
					w.WriteAttributeString(AssemblyAttribute, type.Assembly.GetName().Name);
				}
				self.Serialize(w);
				w.WriteEndElement();
				return;
			}
			if (value is Image)
			{
				SerializeImage((Image)value, name, w);
				return;
			}
			if (value is Color)
			{
				SerializeColor((Color)value, name, w);
				return;
			}
			IFormattable formattable = value as IFormattable;
			string text = formattable != null && !(value is Enum)
				? formattable.ToString(value is float || value is double ? "R" : null, CultureInfo.InvariantCulture)
				: Convert.ToString(value, CultureInfo.InvariantCulture);
			w.WriteElementString(name, text);
		}

		/// <summary>
		/// Reads the object element the reader is on: creates an instance of the type named by its
		/// "class" attribute (which must be a baseType) and lets it read its content. The reader
		/// moves on to the node after the element. Null when there is no class or it is not a
		/// baseType.
		/// </summary>
		public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType)
		{
			XmlNode node = new XmlDocument().ReadNode(r);
			return CreateObject(node, baseType);
		}

		private static object CreateObject(XmlNode node, Type baseType)
		{
			if (node == null || node.Attributes == null)
			{
				return null;
			}
			XmlAttribute classAttribute = node.Attributes[ClassAttribute];
			if (classAttribute == null)
			{
				return null;
			}
			XmlAttribute assemblyAttribute = node.Attributes[AssemblyAttribute];
			Type type = FindType(classAttribute.Value, assemblyAttribute == null ? null : assemblyAttribute.Value);
			if (type == null || (baseType != null && !baseType.IsAssignableFrom(type)))
			{
				return null;
			}
			object instance = Activator.CreateInstance(type, true);
			ISerializeSupport self = instance as ISerializeSupport;
			if (self != null)
			{
				XmlNodeReader reader = new XmlNodeReader(node);
				reader.Read();
				self.Deserialize(reader);
			}
			return instance;
		}

		private static Type FindType(string typeName, string assemblyName)
		{
			Type type = null;
			if (assemblyName != null)
			{
				type = Type.GetType(typeName + ", " + assemblyName, false);
			}
			if (type == null)
			{
				type = typeof(Serializer).Assembly.GetType(typeName, false);
			}
			if (type == null)
			{
				foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = loaded.GetType(typeName, false);
					if (type != null)
					{
						break;
					}
				}
			}
			return type;
		}

		/// <summary>
		/// Reads the object element the reader is on, like CreateObjectInstanceAndDeserialize.
		/// </summary>
		public static object ReadObject(XmlNodeReader r, Type baseType)
		{
			return CreateObjectInstanceAndDeserialize(r, baseType);
		}

		/// <summary>
		/// Returns a reader over a copy of the element the reader is on, positioned on that
		/// element; the reader moves on to the node after it.
		/// </summary>
		public static XmlNodeReader ExtractNode(XmlNodeReader r)
		{
			XmlNode node = new XmlDocument().ReadNode(r);
			if (node == null)
			{
				return null;
			}
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return reader;
		}

		/// <summary>
		/// The XML text of value, written as the root element rootName.
		/// </summary>
		public static string GetObjectXml(ISerializeSupport value, string rootName, Assembly assembly)
		{
			using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				XmlTextWriter w = new XmlTextWriter(sw);
				SerializeObject(value, rootName, w, assembly);
				w.Flush();
				return sw.ToString();
			}
		}

		/// <summary>
		/// Builds the object held in xml under the root element rootName; null when the root has
		/// another name or the object is not a baseType.
		/// </summary>
		public static object LoadObjectXml(Type baseType, string xml, string rootName)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlElement root = doc.DocumentElement;
			if (root == null || root.Name != rootName)
			{
				return null;
			}
			return CreateObject(root, baseType);
		}

		#endregion
	}
}
