using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Web.UI.WebControls;
using Image = System.Drawing.Image;
using System.Xml;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Reads and writes the XML form of the control, its sheets, models and styles (used for
	/// saved files and for the view state). A value is written as an element named after the
	/// property. An object is written as an element carrying its type in the "class" attribute
	/// (and "assembly" when the type comes from another assembly than this one) around its own
	/// content: an object that saves itself (ISerializeSupport, or the section interface asked
	/// for) writes its content, any other value is written as its invariant text. Reading creates
	/// the named type and lets it read the element, or converts the text back.
	/// </summary>
	public sealed class Serializer
	{
		private const string ClassAttribute = "class";
		private const string AssemblyAttribute = "assembly";

		private Serializer()
		{
		}

		/// <summary>
		/// A string writer that reports UTF-8, so the XML declaration written through it says utf-8.
		/// </summary>
		public class StringWriter : System.IO.StringWriter
		{
			public StringWriter() : base(CultureInfo.InvariantCulture)
			{
			}

			public override Encoding Encoding
			{
				get { return Encoding.UTF8; }
			}
		}

		#region Strings, enums, colors

		public static void SerializeString(string value, string name, XmlTextWriter w)
		{
			if (value != null)
				w.WriteElementString(name, value);
		}

		/// <summary>
		/// Reads the text of the element the reader is on and leaves the reader on its end tag
		/// (or on the element itself when it is empty, which gives "").
		/// </summary>
		public static string DeserializeString(XmlNodeReader r)
		{
			if (r.NodeType == XmlNodeType.Attribute)
				r.MoveToElement();
			if (r.IsEmptyElement)
				return string.Empty;
			int depth = r.Depth;
			StringBuilder sb = new StringBuilder();
			while (r.Read())
			{
				if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
					break;
				if (r.NodeType == XmlNodeType.Text || r.NodeType == XmlNodeType.CDATA
					|| r.NodeType == XmlNodeType.Whitespace || r.NodeType == XmlNodeType.SignificantWhitespace)
					sb.Append(r.Value);
			}
			return sb.ToString();
		}

		public static void SerializeEnum(Enum value, string name, XmlTextWriter w)
		{
			w.WriteElementString(name, value.ToString());
		}

		public static object DeserializeEnumValue(string value, Type enumType)
		{
			return Enum.Parse(enumType, value.Trim(), true);
		}

		public static void SerializeColor(Color value, string name, XmlTextWriter w)
		{
			w.WriteElementString(name, SerializeColorValue(value));
		}

		/// <summary>
		/// A color by name when it has one, otherwise #AARRGGBB; the empty color is "Empty".
		/// </summary>
		public static string SerializeColorValue(Color value)
		{
			if (value.IsEmpty)
				return "Empty";
			if (value.IsKnownColor || value.IsNamedColor)
				return value.Name;
			return "#" + value.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
		}

		public static Color DeserializeColorValue(string value)
		{
			string s = value.Trim();
			if (s.Length == 0 || s == "Empty")
				return Color.Empty;
			if (s[0] == '#')
			{
				string hex = s.Substring(1);
				int argb = int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				return hex.Length <= 6 ? Color.FromArgb(255, Color.FromArgb(argb)) : Color.FromArgb(argb);
			}
			if (s.IndexOf(',') >= 0)
			{
				string[] parts = s.Split(',');
				int[] v = new int[parts.Length];
				for (int i = 0; i < parts.Length; i++)
					v[i] = int.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
				return v.Length == 4 ? Color.FromArgb(v[0], v[1], v[2], v[3]) : Color.FromArgb(v[0], v[1], v[2]);
			}
			return Color.FromName(s);
		}

		#endregion

		#region Fonts, images, format infos

		/// <summary>
		/// Writes the parts of a web font that are set.
		/// </summary>
		public static void SerializeFont(FontInfo font, string name, XmlTextWriter w)
		{
			if (font == null)
				return;
			w.WriteStartElement(name);
			if (font.Names != null && font.Names.Length > 0)
				w.WriteElementString("Names", string.Join(",", font.Names));
			if (!font.Size.IsEmpty)
				w.WriteElementString("Size", font.Size.ToString(CultureInfo.InvariantCulture));
			if (font.Bold) w.WriteElementString("Bold", "True");
			if (font.Italic) w.WriteElementString("Italic", "True");
			if (font.Overline) w.WriteElementString("Overline", "True");
			if (font.Strikeout) w.WriteElementString("Strikeout", "True");
			if (font.Underline) w.WriteElementString("Underline", "True");
			w.WriteEndElement();
		}

		/// <summary>
		/// Reads the font element the reader is on into font.
		/// </summary>
		public static void DeserializeFont(FontInfo font, XmlNodeReader r)
		{
			XmlNode node = ReadNode(r);
			if (node == null || font == null)
				return;
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;
				string text = child.InnerText.Trim();
				switch (child.Name)
				{
					case "Name": font.Name = text; break;
					case "Names": font.Names = text.Length == 0 ? new string[0] : text.Split(','); break;
					case "Size": font.Size = FontUnit.Parse(text, CultureInfo.InvariantCulture); break;
					case "Bold": font.Bold = ToBoolean(text); break;
					case "Italic": font.Italic = ToBoolean(text); break;
					case "Overline": font.Overline = ToBoolean(text); break;
					case "Strikeout": font.Strikeout = ToBoolean(text); break;
					case "Underline": font.Underline = ToBoolean(text); break;
				}
			}
		}

		/// <summary>
		/// Writes an image as base64 PNG data.
		/// </summary>
		public static void SerializeImage(Image image, string name, XmlTextWriter w)
		{
			if (image == null)
				return;
			using (MemoryStream stream = new MemoryStream())
			{
				using (Bitmap copy = new Bitmap(image))
					copy.Save(stream, ImageFormat.Png);
				w.WriteElementString(name, Convert.ToBase64String(stream.ToArray()));
			}
		}

		public static Image DeserializeImage(string value)
		{
			if (value == null || value.Trim().Length == 0)
				return null;
			using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(value.Trim())))
			using (Image loaded = Image.FromStream(stream))
				return new Bitmap(loaded);
		}

		public static void SerializeNumberFormatInfo(NumberFormatInfo info, string name, XmlTextWriter w)
		{
			SerializeFormatInfo(info, name, w);
		}

		public static void SerializeDateTimeFormatInfo(DateTimeFormatInfo info, string name, XmlTextWriter w)
		{
			SerializeFormatInfo(info, name, w);
		}

		public static NumberFormatInfo DeserializeNumberFormatInfo(XmlNodeReader r)
		{
			NumberFormatInfo info = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
			DeserializeFormatInfo(info, ReadNode(r));
			return info;
		}

		public static DateTimeFormatInfo DeserializeDateTimeFormatInfo(XmlNodeReader r)
		{
			DateTimeFormatInfo info = (DateTimeFormatInfo)DateTimeFormatInfo.InvariantInfo.Clone();
			DeserializeFormatInfo(info, ReadNode(r));
			return info;
		}

		/// <summary>
		/// Writes every writable text, number and text-list property of a format info.
		/// </summary>
		private static void SerializeFormatInfo(object info, string name, XmlTextWriter w)
		{
			if (info == null)
				return;
			w.WriteStartElement(name);
			foreach (PropertyInfo p in info.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!p.CanWrite || !p.CanRead || p.GetIndexParameters().Length > 0)
					continue;
				object v = p.GetValue(info, null);
				if (v is string)
					w.WriteElementString(p.Name, (string)v);
				else if (v is int)
					w.WriteElementString(p.Name, ((int)v).ToString(CultureInfo.InvariantCulture));
				else if (v is int[])
					w.WriteElementString(p.Name, IntsToString((int[])v));
				else if (v is string[])
				{
					w.WriteStartElement(p.Name);
					foreach (string s in (string[])v)
						w.WriteElementString("Item", s);
					w.WriteEndElement();
				}
			}
			w.WriteEndElement();
		}

		private static string IntsToString(int[] values)
		{
			string[] parts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
			return string.Join(",", parts);
		}

		private static void DeserializeFormatInfo(object info, XmlNode node)
		{
			if (node == null)
				return;
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;
				PropertyInfo p = info.GetType().GetProperty(child.Name, BindingFlags.Public | BindingFlags.Instance);
				if (p == null || !p.CanWrite)
					continue;
				try
				{
					if (p.PropertyType == typeof(string))
						p.SetValue(info, child.InnerText, null);
					else if (p.PropertyType == typeof(int))
						p.SetValue(info, int.Parse(child.InnerText, CultureInfo.InvariantCulture), null);
					else if (p.PropertyType == typeof(int[]))
					{
						string text = child.InnerText.Trim();
						string[] parts = text.Length == 0 ? new string[0] : text.Split(',');
						int[] values = new int[parts.Length];
						for (int i = 0; i < parts.Length; i++)
							values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
						p.SetValue(info, values, null);
					}
					else if (p.PropertyType == typeof(string[]))
					{
						ArrayList items = new ArrayList();
						foreach (XmlNode item in child.ChildNodes)
							if (item.NodeType == XmlNodeType.Element)
								items.Add(item.InnerText);
						p.SetValue(info, (string[])items.ToArray(typeof(string)), null);
					}
				}
				catch (ArgumentException)
				{
					// a value the culture data refuses keeps the invariant one
				}
			}
		}

		/// <summary>
		/// Reads an object written as base64 binary-formatter data.
		/// </summary>
		public static object DecodeObject(string value)
		{
			if (value == null || value.Trim().Length == 0)
				return null;
			using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(value.Trim())))
				return new BinaryFormatter().Deserialize(stream);
		}

		#endregion

		#region Property values

		/// <summary>
		/// The text written for a plain property value (numbers, booleans, colors, strings, units);
		/// null for any other type, which the caller then writes itself.
		/// </summary>
		public static string DefaultSerializeProp(object prop)
		{
			if (prop == null)
				return null;
			if (prop is string)
				return (string)prop;
			if (prop is Color)
				return SerializeColorValue((Color)prop);
			if (prop is bool)
				return ((bool)prop).ToString();
			if (prop is string[])
				return string.Join(",", (string[])prop);
			if (prop is Unit || prop is FontUnit)
				return ((IFormattable)prop).ToString(null, CultureInfo.InvariantCulture);
			if (prop is Enum)
				return null;
			if (prop is IConvertible)
				return ((IConvertible)prop).ToString(CultureInfo.InvariantCulture);
			return null;
		}

		/// <summary>
		/// Converts value to the type of prop (the property's current value). A value that already
		/// has that type is returned as it is; text is read back as DefaultSerializeProp wrote it.
		/// Null when the type is not one of those plain types.
		/// </summary>
		public static object DefaultDeserializeProp(object prop, object value)
		{
			if (prop == null || value == null)
				return null;
			Type type = prop.GetType();
			if (type.IsInstanceOfType(value))
				return value;
			string s = value as string;
			if (s == null)
				return null;
			if (type == typeof(Color))
				return DeserializeColorValue(s);
			if (type == typeof(bool))
				return ToBoolean(s);
			if (type == typeof(string[]))
				return s.Length == 0 ? new string[0] : s.Split(',');
			if (type == typeof(Unit))
				return Unit.Parse(s, CultureInfo.InvariantCulture);
			if (type == typeof(FontUnit))
				return FontUnit.Parse(s, CultureInfo.InvariantCulture);
			if (type.IsEnum)
				return null;
			if (prop is IConvertible)
				return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			return null;
		}

		/// <summary>
		/// True when the property named name of obj declares a default value equal to value.
		/// A property without a declared default is never at its default.
		/// </summary>
		public static bool IsDefaultValue(object obj, string name, object value)
		{
			PropertyDescriptor pd = TypeDescriptor.GetProperties(obj)[name];
			if (pd == null)
				return false;
			DefaultValueAttribute def = (DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)];
			if (def == null)
				return false;
			if (def.Value == null)
				return value == null;
			if (value != null && value.GetType() != def.Value.GetType() && def.Value is IConvertible && value is IConvertible && !(value is Enum))
			{
				try
				{
					return value.Equals(Convert.ChangeType(def.Value, value.GetType(), CultureInfo.InvariantCulture));
				}
				catch (InvalidCastException)
				{
					return false;
				}
			}
			return def.Value.Equals(value);
		}

		private static bool ToBoolean(string s)
		{
			return string.Compare(s.Trim(), "true", StringComparison.OrdinalIgnoreCase) == 0 || s.Trim() == "1";
		}

		#endregion

		#region Objects

		/// <summary>
		/// True when value can be written and read back: an object that saves itself (and does
		/// not refuse it), or a plain value with a text form.
		/// </summary>
		public static bool CanSerializeObject(object value)
		{
			if (value == null)
				return false;
			if (value is ICanSerializeXml)
				return ((ICanSerializeXml)value).CanSerializeXml;
			if (value is ISerializeSupport)
				return true;
			if (value is Color || value is Image || value is Enum)
				return true;
			if (value is IConvertible)
				return !(value is DBNull);
			return false;
		}

		public static void SerializeObject(object value, string name, XmlTextWriter w)
		{
			SerializeObject(value, name, w, Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Writes value under name (with a null name, into the element already open): its type in
		/// the class attribute, then its content.
		/// </summary>
		public static void SerializeObject(object value, string name, XmlTextWriter w, Assembly assembly)
		{
			if (value == null)
				return;
			if (name != null)
				w.WriteStartElement(name);
			WriteClass(value.GetType(), w, assembly);
			WriteContent(value, w);
			if (name != null)
				w.WriteEndElement();
		}

		/// <summary>
		/// Writes value through the section interface asked for (ISerializeSettings, ISerializeData...).
		/// </summary>
		public static void SerializeObject(object value, Type serializeType, string name, XmlTextWriter w)
		{
			if (value == null)
				return;
			if (name != null)
				w.WriteStartElement(name);
			WriteClass(value.GetType(), w, Assembly.GetExecutingAssembly());
			WriteSection(value, serializeType, w);
			if (name != null)
				w.WriteEndElement();
		}

		public static void SerializeSettings(object value, string name, XmlTextWriter w)
		{
			SerializeSection(value, typeof(ISerializeSettings), name, w);
		}

		public static void SerializeStyles(object value, string name, XmlTextWriter w)
		{
			SerializeSection(value, typeof(ISerializeStyles), name, w);
		}

		public static void SerializePresentation(object value, string name, XmlTextWriter w)
		{
			SerializeSection(value, typeof(ISerializePresentation), name, w);
		}

		public static void SerializeData(object value, string name, XmlTextWriter w)
		{
			SerializeSection(value, typeof(ISerializeData), name, w);
		}

		public static void SerializeData(object value, string name, XmlTextWriter w, bool saveDataSource)
		{
			if (name != null)
				w.WriteStartElement(name);
			((ISerializeData)value).Serialize(w, saveDataSource);
			if (name != null)
				w.WriteEndElement();
		}

		/// <summary>
		/// Writes one section of value (the element named name, or into the element already open
		/// when name is null) through the section interface.
		/// </summary>
		private static void SerializeSection(object value, Type serializeType, string name, XmlTextWriter w)
		{
			if (value == null)
				return;
			if (name != null)
				w.WriteStartElement(name);
			WriteSection(value, serializeType, w);
			if (name != null)
				w.WriteEndElement();
		}

		private static void WriteSection(object value, Type serializeType, XmlTextWriter w)
		{
			if (serializeType == typeof(ISerializeSettings) && value is ISerializeSettings)
				((ISerializeSettings)value).Serialize(w);
			else if (serializeType == typeof(ISerializeStyles) && value is ISerializeStyles)
				((ISerializeStyles)value).Serialize(w);
			else if (serializeType == typeof(ISerializePresentation) && value is ISerializePresentation)
				((ISerializePresentation)value).Serialize(w);
			else if (serializeType == typeof(ISerializeData) && value is ISerializeData)
				((ISerializeData)value).Serialize(w);
			else
				WriteContent(value, w);
		}

		private static void WriteClass(Type type, XmlTextWriter w, Assembly assembly)
		{
			w.WriteAttributeString(ClassAttribute, type.FullName);
			if (type.Assembly != assembly && type.Assembly != typeof(object).Assembly)
				w.WriteAttributeString(AssemblyAttribute, type.Assembly.GetName().Name);
		}

		private static void WriteContent(object value, XmlTextWriter w)
		{
			if (value is ISerializeSupport)
				((ISerializeSupport)value).Serialize(w);
			else if (value is Color)
				w.WriteString(SerializeColorValue((Color)value));
			else if (value is Image)
			{
				using (MemoryStream stream = new MemoryStream())
				{
					using (Bitmap copy = new Bitmap((Image)value))
						copy.Save(stream, ImageFormat.Png);
					w.WriteString(Convert.ToBase64String(stream.ToArray()));
				}
			}
			else if (value is DateTime)
				w.WriteString(XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind));
			else if (value is TimeSpan)
				w.WriteString(XmlConvert.ToString((TimeSpan)value));
			else if (value is double)
				w.WriteString(((double)value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is float)
				w.WriteString(((float)value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is IConvertible)
				w.WriteString(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
			else
				w.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Reads the object element the reader is on (an attribute of it will do): creates the
		/// type named by its class attribute, which must be a baseType, and lets it read the
		/// element. The reader moves on to the node after the element. Null when the element names
		/// no usable type.
		/// </summary>
		public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType)
		{
			return CreateObject(ReadNode(r), baseType, null);
		}

		/// <summary>
		/// As above, the object reading the element through the section interface given.
		/// </summary>
		public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType, Type serializeType)
		{
			return CreateObject(ReadNode(r), baseType, serializeType);
		}

		private static XmlNode ReadNode(XmlNodeReader r)
		{
			if (r == null)
				return null;
			if (r.ReadState == ReadState.Initial)
				r.Read();
			if (r.NodeType == XmlNodeType.Attribute)
				r.MoveToElement();
			return new XmlDocument().ReadNode(r);
		}

		private static object CreateObject(XmlNode node, Type baseType, Type serializeType)
		{
			if (node == null || node.Attributes == null)
				return null;
			XmlAttribute classAttribute = node.Attributes[ClassAttribute];
			if (classAttribute == null)
				return null;
			XmlAttribute assemblyAttribute = node.Attributes[AssemblyAttribute];
			Type type = FindType(classAttribute.Value, assemblyAttribute == null ? null : assemblyAttribute.Value);
			if (type == null || (baseType != null && !baseType.IsAssignableFrom(type)))
				return null;
			if (type == typeof(string))
				return node.InnerText;
			if (type.IsEnum)
				return Enum.Parse(type, node.InnerText.Trim());
			if (type == typeof(Color))
				return DeserializeColorValue(node.InnerText);
			if (type == typeof(DateTime))
				return XmlConvert.ToDateTime(node.InnerText.Trim(), XmlDateTimeSerializationMode.RoundtripKind);
			if (type == typeof(TimeSpan))
				return XmlConvert.ToTimeSpan(node.InnerText.Trim());
			if (typeof(Image).IsAssignableFrom(type))
				return DeserializeImage(node.InnerText);
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(node.InnerText.Trim(), type, CultureInfo.InvariantCulture);
			object instance = Activator.CreateInstance(type, true);
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			ReadSection(instance, serializeType, reader);
			return instance;
		}

		private static void ReadSection(object instance, Type serializeType, XmlNodeReader reader)
		{
			if (serializeType == typeof(ISerializeSettings) && instance is ISerializeSettings)
				((ISerializeSettings)instance).Deserialize(reader);
			else if (serializeType == typeof(ISerializeStyles) && instance is ISerializeStyles)
				((ISerializeStyles)instance).Deserialize(reader);
			else if (serializeType == typeof(ISerializePresentation) && instance is ISerializePresentation)
				((ISerializePresentation)instance).Deserialize(reader);
			else if (serializeType == typeof(ISerializeData) && instance is ISerializeData)
				((ISerializeData)instance).Deserialize(reader);
			else if (instance is ISerializeSupport)
				((ISerializeSupport)instance).Deserialize(reader);
		}

		private static Type FindType(string typeName, string assemblyName)
		{
			Type type = null;
			if (assemblyName != null)
				type = Type.GetType(typeName + ", " + assemblyName, false);
			if (type == null)
				type = typeof(Serializer).Assembly.GetType(typeName, false);
			if (type == null)
				type = Type.GetType(typeName, false);
			if (type == null)
			{
				foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = loaded.GetType(typeName, false);
					if (type != null)
						break;
				}
			}
			return type;
		}

		/// <summary>
		/// Returns a reader over a copy of the element the reader is on, positioned on that
		/// element; the reader moves on to the node after it.
		/// </summary>
		public static XmlNodeReader ExtractNode(XmlNodeReader r)
		{
			XmlNode node = ReadNode(r);
			if (node == null)
				return null;
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return reader;
		}

		/// <summary>
		/// The XML text of value, written as the root element rootName.
		/// </summary>
		public static string GetObjectXml(ISerializeSupport value, string rootName)
		{
			using (System.IO.StringWriter sw = new System.IO.StringWriter(CultureInfo.InvariantCulture))
			{
				XmlTextWriter w = new XmlTextWriter(sw);
				SerializeObject(value, rootName, w, Assembly.GetExecutingAssembly());
				w.Flush();
				return sw.ToString();
			}
		}

		/// <summary>
		/// The XML text of value under rootName, its class named against assembly; shortForm writes
		/// the short element names of ISerializeSupport2.
		/// </summary>
		public static string GetObjectXml(ISerializeSupport value, string rootName, Assembly assembly, bool shortForm)
		{
			using (System.IO.StringWriter sw = new System.IO.StringWriter(CultureInfo.InvariantCulture))
			{
				XmlTextWriter w = new XmlTextWriter(sw);
				w.WriteStartElement(rootName);
				WriteClass(value.GetType(), w, assembly);
				if (shortForm && value is ISerializeSupport2)
					((ISerializeSupport2)value).Serialize2(w);
				else
					value.Serialize(w);
				w.WriteEndElement();
				w.Flush();
				return sw.ToString();
			}
		}

		/// <summary>
		/// Builds the object held in xml under the root element rootName; null when there is no
		/// xml, the root has another name or the object is not a baseType.
		/// </summary>
		public static object LoadObjectXml(Type baseType, string xml, string rootName)
		{
			XmlElement root = LoadRoot(xml, rootName);
			return root == null ? null : CreateObject(root, baseType, null);
		}

		/// <summary>
		/// Reads the content held in xml under rootName into an existing object.
		/// </summary>
		public static void SetObjectXml(ISerializeSupport target, string xml, string rootName)
		{
			XmlElement root = LoadRoot(xml, rootName);
			if (root == null || target == null)
				return;
			XmlNodeReader reader = new XmlNodeReader(root);
			reader.Read();
			target.Deserialize(reader);
		}

		private static XmlElement LoadRoot(string xml, string rootName)
		{
			if (xml == null || xml.Length == 0)
				return null;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(xml);
			XmlElement root = doc.DocumentElement;
			if (root == null || root.Name != rootName)
				return null;
			return root;
		}

		/// <summary>
		/// Saves value as an XML document whose root element is rootName.
		/// </summary>
		public static void SaveObject(object value, Type serializeType, string fileName, string rootName)
		{
			using (Stream stream = File.Open(fileName, FileMode.Create))
				SaveObject(value, serializeType, stream, rootName);
		}

		public static void SaveObject(object value, Type serializeType, Stream stream, string rootName)
		{
			XmlTextWriter w = new XmlTextWriter(stream, Encoding.UTF8);
			w.Formatting = Formatting.Indented;
			w.WriteStartDocument();
			SerializeObject(value, serializeType, rootName, w);
			w.WriteEndDocument();
			w.Flush();
		}

		public static object LoadObject(Type baseType, string fileName, string rootName)
		{
			using (Stream stream = File.OpenRead(fileName))
				return LoadObject(baseType, stream, rootName);
		}

		public static object LoadObject(Type baseType, Stream stream, string rootName)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(stream);
			XmlElement root = doc.DocumentElement;
			if (root == null || root.Name != rootName)
				return null;
			return CreateObject(root, baseType, null);
		}

		#endregion
	}
}
