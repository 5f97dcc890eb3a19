using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

namespace FarPoint.Win
{
	/// <summary>
	/// Reads and writes the XML form of the controls, borders and pictures. A value is written
	/// as an element named after the property; an object that saves itself (ISerializeSupport)
	/// is written as an element carrying its type in the "class" attribute (and "assembly" when it
	/// comes from another assembly than the caller's) around its own content; other values are
	/// written as text with their type in the "type" attribute. Values that are null are not
	/// written, so reading leaves the property as it was.
	/// </summary>
	public static class Serializer
	{
		private const string ClassAttribute = "class";
		private const string AssemblyAttribute = "assembly";
		private const string TypeAttribute = "type";
		private const string EncodedAttribute = "encoded";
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

		/// <summary>
		/// The text SerializeColor writes for the color (for attributes).
		/// </summary>
		public static string SerializeColorValue(Color value)
		{
			return ColorToString(value);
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
		/// Reads the numbers of the element the reader is on and leaves the reader on its end (or on
		/// the element itself when it is empty), as DeserializeString does. An element with no
		/// numbers gives null.
		/// </summary>
		public static int[] DeserializeIntArray(XmlNodeReader r)
		{
			if (r.IsEmptyElement)
			{
				return null;
			}
			System.Collections.Generic.List<int> values = new System.Collections.Generic.List<int>();
			int depth = r.Depth;
			while (r.Read() && !(r.NodeType == XmlNodeType.EndElement && r.Depth == depth))
			{
				if (r.NodeType == XmlNodeType.Element && r.Name == ItemElement)
				{
					values.Add(XmlConvert.ToInt32(DeserializeString(r).Trim()));
				}
			}
			return values.Count == 0 ? null : values.ToArray();
		}


		/// <summary>
		/// Writes the strings as Item elements.
		/// </summary>
		public static void SerializeStringArray(string[] values, string name, XmlTextWriter w)
		{
			if (values == null)
			{
				return;
			}
			w.WriteStartElement(name);
			foreach (string v in values)
			{
				w.WriteElementString(ItemElement, v ?? string.Empty);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Reads the strings of the element the reader is on; the reader moves on to the node
		/// after the element.
		/// </summary>
		public static string[] DeserializeStringArray(XmlNodeReader r)
		{
			XmlNode node = ReadNode(r);
			if (node == null)
			{
				return null;
			}
			List<string> values = new List<string>();
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType == XmlNodeType.Element && child.Name == ItemElement)
				{
					values.Add(child.InnerText);
				}
			}
			return values.ToArray();
		}

		/// <summary>
		/// Writes the bytes as base64 text.
		/// </summary>
		public static void SerializeByteArray(byte[] values, string name, XmlTextWriter w)
		{
			if (values == null)
			{
				return;
			}
			w.WriteStartElement(name);
			w.WriteBase64(values, 0, values.Length);
			w.WriteEndElement();
		}

		/// <summary>
		/// Reads the bytes of the element the reader is on and leaves the reader on its end, like
		/// DeserializeString; an empty element gives no bytes.
		/// </summary>
		public static byte[] DeserializeByteArray(XmlNodeReader r)
		{
			string text = DeserializeString(r).Trim();
			return text.Length == 0 ? new byte[0] : Convert.FromBase64String(text);
		}

		/// <summary>
		/// The text written for a date: the round-trip form, keeping its kind.
		/// </summary>
		public static string SerializeDateValue(DateTime value)
		{
			return XmlConvert.ToString(value, XmlDateTimeSerializationMode.RoundtripKind);
		}

		/// <summary>
		/// Reads a date written by SerializeDateValue (or any invariant date text).
		/// </summary>
		public static DateTime DeserializeDateValue(string value)
		{
			string s = value.Trim();
			try
			{
				return XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.RoundtripKind);
			}
			catch (FormatException)
			{
				return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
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
			WriteFontContent(font, w);
			w.WriteEndElement();
		}

		private static void WriteFontContent(Font font, XmlTextWriter w)
		{
			w.WriteElementString("Name", font.Name);
			w.WriteElementString("Size", font.Size.ToString("R", CultureInfo.InvariantCulture));
			w.WriteElementString("Style", font.Style.ToString());
			w.WriteElementString("Unit", font.Unit.ToString());
			w.WriteElementString("GdiCharSet", font.GdiCharSet.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("GdiVerticalFont", font.GdiVerticalFont.ToString());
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
			return FontFromNode(ReadNode(r));
		}

		private static Font FontFromNode(XmlNode node)
		{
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

		/// <summary>
		/// Writes an icon as base64 icon data.
		/// </summary>
		public static void SerializeIcon(Icon icon, string name, XmlTextWriter w)
		{
			if (icon == null)
			{
				return;
			}
			w.WriteElementString(name, IconToString(icon));
		}

		private static string IconToString(Icon icon)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				icon.Save(stream);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		/// <summary>
		/// Reads an icon written by SerializeIcon; empty text gives null.
		/// </summary>
		public static Icon DeserializeIcon(string value)
		{
			if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
			{
				return null;
			}
			using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(value.Trim())))
			{
				return new Icon(stream);
			}
		}

		#endregion

		#region Objects

		/// <summary>
		/// Whether SerializeObject can write value so that CreateObjectInstanceAndDeserialize gives
		/// it back: objects that save themselves (unless they say they cannot, ICanSerializeXml),
		/// strings, numbers, dates, enums, colors, fonts, images, icons, values with a converter
		/// to and from text, and [Serializable] values (written encoded). Null cannot be written.
		/// </summary>
		public static bool CanSerializeObject(object value)
		{
			if (value == null)
			{
				return false;
			}
			ICanSerializeXml check = value as ICanSerializeXml;
			if (check != null)
			{
				return check.CanSerializeXml;
			}
			if (value is ISerializeSupport)
			{
				return true;
			}
			Type type = value.GetType();
			return CanWriteAsText(type) || type.IsSerializable;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SerializeObject(object value, string name, XmlTextWriter w)
		{
			WriteObject(value, null, name, w, Assembly.GetCallingAssembly(), null);
		}

		/// <summary>
		/// Writes value under name. An object that saves itself (ISerializeSupport) is written with
		/// its type in the "class" attribute, and "assembly" when the type comes from another
		/// assembly than the given one, around its own content. Any other value is written as text
		/// with its type in the "type" attribute; values with no text form that are [Serializable]
		/// are written as base64 binary data marked encoded="true". Null, and values that cannot be
		/// written (see CanSerializeObject), write nothing.
		/// </summary>
		public static void SerializeObject(object value, string name, XmlTextWriter w, Assembly assembly)
		{
			WriteObject(value, null, name, w, assembly, null);
		}

		/// <summary>
		/// Writes value through the Serialize(XmlTextWriter) method of the interface serializeType
		/// (for objects that save different parts through different interfaces). With a null
		/// name only the content is written, into the element the caller has opened.
		/// </summary>
		public static void SerializeObject(object value, Type serializeType, string name, XmlTextWriter w, Assembly assembly)
		{
			WriteObject(value, serializeType, name, w, assembly, null);
		}

		/// <summary>
		/// As the overload without args, calling the Serialize method of serializeType whose
		/// parameters take args (the writer and the further arguments, in order).
		/// </summary>
		public static void SerializeObject(object value, Type serializeType, string name, XmlTextWriter w, Assembly assembly, object[] args)
		{
			WriteObject(value, serializeType, name, w, assembly, args);
		}

		/// <summary>
		/// Writes value under name as SerializeObject does, to any XmlWriter (the writers the
		/// chart parts are saved with). The "assembly" attribute is always written unless
		/// omitAssembly, so a reader in another assembly finds the type.
		/// </summary>
		public static void SerializeObjectInternal(object value, string name, XmlWriter w, bool omitAssembly)
		{
			if (value == null)
			{
				return;
			}
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter tw = new XmlTextWriter(text);
			WriteObject(value, null, name, tw, omitAssembly ? value.GetType().Assembly : null, null);
			tw.Flush();
			if (text.GetStringBuilder().Length == 0)
			{
				return;
			}
			using (XmlReader r = XmlReader.Create(new StringReader(text.ToString())))
			{
				w.WriteNode(r, true);
			}
		}

		private static void WriteObject(object value, Type serializeType, string name, XmlTextWriter w, Assembly assembly, object[] args)
		{
			if (value == null)
			{
				return;
			}
			Type type = value.GetType();
			if (serializeType != null || value is ISerializeSupport)
			{
				if (name != null)
				{
					w.WriteStartElement(name);
					w.WriteAttributeString(ClassAttribute, type.FullName);
					if (type.Assembly != assembly)
					{
						w.WriteAttributeString(AssemblyAttribute, type.Assembly.GetName().Name);
					}
				}
				InvokeSerialize(value, serializeType, w, args);
				if (name != null)
				{
					w.WriteEndElement();
				}
				return;
			}
			if (value is Font)
			{
				w.WriteStartElement(name);
				WriteTypeAttributes(type, w, assembly);
				WriteFontContent((Font)value, w);
				w.WriteEndElement();
				return;
			}
			string text;
			bool encoded = false;
			if (!TryFormat(value, out text))
			{
				if (!type.IsSerializable)
				{
					return;
				}
				text = EncodeObject(value);
				encoded = true;
			}
			w.WriteStartElement(name);
			WriteTypeAttributes(type, w, assembly);
			if (encoded)
			{
				w.WriteAttributeString(EncodedAttribute, "true");
			}
			w.WriteString(text);
			w.WriteEndElement();
		}

		private static void WriteTypeAttributes(Type type, XmlTextWriter w, Assembly assembly)
		{
			w.WriteAttributeString(TypeAttribute, type.FullName);
			if (type.Assembly != assembly && type.Assembly != typeof(object).Assembly)
			{
				w.WriteAttributeString(AssemblyAttribute, type.Assembly.GetName().Name);
			}
		}

		/// <summary>
		/// Calls the Serialize method: ISerializeSupport.Serialize(w) when no interface is named,
		/// otherwise the Serialize method of serializeType (or one of its base interfaces) that
		/// takes args, or the writer alone.
		/// </summary>
		private static bool InvokeSerialize(object value, Type serializeType, XmlTextWriter w, object[] args)
		{
			if (args == null)
			{
				args = new object[] { w };
			}
			if ((serializeType == null || serializeType == typeof(ISerializeSupport)) && args.Length == 1 && value is ISerializeSupport)
			{
				return ((ISerializeSupport)value).Serialize(w);
			}
			MethodInfo method = FindMethod(serializeType ?? value.GetType(), "Serialize", args);
			if (method == null)
			{
				throw new ArgumentException("The type " + value.GetType().FullName + " has no matching Serialize method.");
			}
			object result = method.Invoke(value, args);
			return !(result is bool) || (bool)result;
		}

		/// <summary>
		/// Calls the Deserialize(XmlNodeReader) method of serializeType on target, or
		/// ISerializeSupport.Deserialize when no interface is named.
		/// </summary>
		private static bool InvokeDeserialize(object target, Type serializeType, XmlNodeReader r)
		{
			if ((serializeType == null || serializeType == typeof(ISerializeSupport)) && target is ISerializeSupport)
			{
				return ((ISerializeSupport)target).Deserialize(r);
			}
			object[] args = new object[] { r };
			MethodInfo method = FindMethod(serializeType ?? target.GetType(), "Deserialize", args);
			if (method == null)
			{
				return false;
			}
			object result = method.Invoke(target, args);
			return !(result is bool) || (bool)result;
		}

		private static MethodInfo FindMethod(Type type, string name, object[] args)
		{
			List<Type> types = new List<Type>();
			types.Add(type);
			types.AddRange(type.GetInterfaces());
			foreach (Type t in types)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (method.Name != name)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length != args.Length)
					{
						continue;
					}
					bool match = true;
					for (int i = 0; i < parameters.Length && match; i++)
					{
						Type p = parameters[i].ParameterType;
						match = args[i] == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(args[i]);
					}
					if (match)
					{
						return method;
					}
				}
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType)
		{
			return ReadObject(r, baseType, null, Assembly.GetCallingAssembly(), null, null);
		}

		/// <summary>
		/// Reads the object element the reader is on, loading it through the Deserialize method of
		/// serializeType.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType, Type serializeType)
		{
			return ReadObject(r, baseType, serializeType, Assembly.GetCallingAssembly(), null, null);
		}

		/// <summary>
		/// Loads the element the reader is on into instance (which is returned) through the
		/// Deserialize method of serializeType; the element need not name a class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType, Type serializeType, object instance)
		{
			return ReadObject(r, baseType, serializeType, Assembly.GetCallingAssembly(), instance, null);
		}

		/// <summary>
		/// Reads the object element the reader is on. When instance is null an instance of the
		/// type named by the "class" attribute is created (it must be a baseType; a type without
		/// an "assembly" attribute is looked up in assembly first, then in the loaded assemblies);
		/// the injector, when given, may replace it before its content is read. The content is
		/// then read through the Deserialize method of serializeType (ISerializeSupport when null).
		/// An element with a "type" attribute holds a value written as text (or encoded). The
		/// reader moves on to the node after the element. Null when the element names no type or
		/// a type that is not a baseType. A named assembly that cannot be found throws
		/// FileNotFoundException.
		/// </summary>
		public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType, Type serializeType, Assembly assembly, object instance, IDeserializeInjector injector)
		{
			return ReadObject(r, baseType, serializeType, assembly, instance, injector);
		}

		private static object ReadObject(XmlNodeReader r, Type baseType, Type serializeType, Assembly assembly, object instance, IDeserializeInjector injector)
		{
			XmlNode node = ReadNode(r);
			return CreateObject(node, baseType, serializeType, assembly, instance, injector);
		}

		/// <summary>
		/// Reads the element the reader is on (from its start when the reader has not been read
		/// yet, from its owner element when it is on an attribute) and leaves the reader on the
		/// node after it.
		/// </summary>
		private static XmlNode ReadNode(XmlNodeReader r)
		{
			if (r == null)
			{
				return null;
			}
			if (r.ReadState == ReadState.Initial)
			{
				r.Read();
			}
			if (r.NodeType == XmlNodeType.Attribute)
			{
				r.MoveToElement();
			}
			return new XmlDocument().ReadNode(r);
		}

		private static object CreateObject(XmlNode node, Type baseType, Type serializeType, Assembly assembly, object instance, IDeserializeInjector injector)
		{
			if (node == null)
			{
				return null;
			}
			XmlAttributeCollection attributes = node.Attributes;
			XmlAttribute classAttribute = attributes == null ? null : attributes[ClassAttribute];
			XmlAttribute typeAttribute = attributes == null ? null : attributes[TypeAttribute];
			XmlAttribute assemblyAttribute = attributes == null ? null : attributes[AssemblyAttribute];
			string assemblyName = assemblyAttribute == null ? null : assemblyAttribute.Value;
			if (classAttribute != null || (instance != null && typeAttribute == null))
			{
				object target = instance;
				if (target == null)
				{
					Type type = FindType(classAttribute.Value, assemblyName, assembly);
					if (type == null || (baseType != null && !baseType.IsAssignableFrom(type)))
					{
						return null;
					}
					target = Activator.CreateInstance(type, true);
				}
				if (injector != null)
				{
					target = injector.Preprocess(target);
				}
				if (target != null)
				{
					XmlNodeReader reader = new XmlNodeReader(node);
					reader.Read();
					InvokeDeserialize(target, serializeType, reader);
				}
				return target;
			}
			if (typeAttribute != null)
			{
				Type type = FindType(typeAttribute.Value, assemblyName, assembly);
				if (type == null)
				{
					return null;
				}
				object value;
				XmlAttribute encodedAttribute = attributes[EncodedAttribute];
				if (encodedAttribute != null && encodedAttribute.Value == "true")
				{
					value = DecodeObject(node.InnerText, type);
				}
				else if (typeof(Font).IsAssignableFrom(type))
				{
					value = FontFromNode(node);
				}
				else
				{
					value = ParseText(node.InnerText, type);
				}
				if (value != null && baseType != null && !baseType.IsInstanceOfType(value))
				{
					return null;
				}
				return value;
			}
			return null;
		}

		private static Type FindType(string typeName, string assemblyName, Assembly assembly)
		{
			Type type = null;
			if (assemblyName == null && assembly != null)
			{
				type = assembly.GetType(typeName, false);
			}
			if (type == null)
			{
				type = typeof(Serializer).Assembly.GetType(typeName, false) ?? Type.GetType(typeName, false);
			}
			if (type == null)
			{
				foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (assemblyName != null && loaded.GetName().Name != assemblyName)
					{
						continue;
					}
					type = loaded.GetType(typeName, false);
					if (type != null)
					{
						break;
					}
				}
			}
			if (type == null && assemblyName != null)
			{
				// Throws FileNotFoundException when the named assembly is not there.
				type = Assembly.Load(assemblyName).GetType(typeName, false);
			}
			return type;
		}

		/// <summary>
		/// Reads the object element the reader is on, like CreateObjectInstanceAndDeserialize.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object ReadObject(XmlNodeReader r, Type baseType)
		{
			return ReadObject(r, baseType, null, Assembly.GetCallingAssembly(), null, null);
		}

		/// <summary>
		/// Returns a reader over a copy of the element the reader is on, positioned on that
		/// element; the reader moves on to the node after it.
		/// </summary>
		public static XmlNodeReader ExtractNode(XmlNodeReader r)
		{
			XmlNode node = ReadNode(r);
			if (node == null)
			{
				return null;
			}
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return reader;
		}

		/// <summary>
		/// Returns a reader over the node the reader is on (the owner element when it is on an
		/// attribute), positioned on that node, and leaves the reader where it is, so that the
		/// node can be read twice.
		/// </summary>
		public static XmlNodeReader CloneNodeReader(XmlNodeReader r)
		{
			XmlNode node = CurrentNode(r);
			if (node == null)
			{
				// Not reachable through the reader: the copy is taken by reading it.
				node = ReadNode(r);
				if (node == null)
				{
					return null;
				}
			}
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return reader;
		}

		private static FieldInfo navigatorField;
		private static FieldInfo currentNodeField;

		private static XmlNode CurrentNode(XmlNodeReader r)
		{
			if (r == null)
			{
				return null;
			}
			if (r.ReadState == ReadState.Initial)
			{
				r.Read();
			}
			XmlNode node = null;
			IHasXmlNode hasNode = r as IHasXmlNode;
			if (hasNode != null)
			{
				node = hasNode.GetNode();
			}
			else
			{
				// XmlNodeReader keeps its position in a navigator over the document it reads.
				if (navigatorField == null)
				{
					navigatorField = typeof(XmlNodeReader).GetField("readerNav", BindingFlags.Instance | BindingFlags.NonPublic);
				}
				object navigator = navigatorField == null ? null : navigatorField.GetValue(r);
				if (navigator != null)
				{
					if (currentNodeField == null)
					{
						currentNodeField = navigator.GetType().GetField("curNode", BindingFlags.Instance | BindingFlags.NonPublic);
					}
					node = currentNodeField == null ? null : currentNodeField.GetValue(navigator) as XmlNode;
				}
			}
			XmlAttribute attribute = node as XmlAttribute;
			if (attribute != null)
			{
				node = attribute.OwnerElement;
			}
			return node;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetObjectXml(object value, string rootName)
		{
			return GetObjectXml(value, rootName, Assembly.GetCallingAssembly());
		}

		/// <summary>
		/// The XML text of value, written as the root element rootName.
		/// </summary>
		public static string GetObjectXml(object value, string rootName, Assembly assembly)
		{
			using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				XmlTextWriter w = new XmlTextWriter(sw);
				WriteObject(value, value is ISerializeSupport ? null : SerializeTypeOf(value), rootName, w, assembly, null);
				w.Flush();
				return sw.ToString();
			}
		}

		/// <summary>
		/// The type whose Serialize method saves value when it does not implement
		/// ISerializeSupport (null for plain values).
		/// </summary>
		private static Type SerializeTypeOf(object value)
		{
			if (value == null)
			{
				return null;
			}
			Type type = value.GetType();
			return FindMethod(type, "Serialize", new object[] { new XmlTextWriter(TextWriter.Null) }) != null ? type : null;
		}

		/// <summary>
		/// Builds the object held in xml under the root element rootName; null when the root has
		/// another name or the object is not a baseType.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object LoadObjectXml(Type baseType, string xml, string rootName)
		{
			XmlElement root = LoadRoot(xml, rootName);
			return CreateObject(root, baseType, null, Assembly.GetCallingAssembly(), null, null);
		}

		/// <summary>
		/// Loads the content of the root element rootName of xml into target (through
		/// ISerializeSupport, or its own Deserialize(XmlNodeReader) method). False when the root
		/// has another name or nothing could load it.
		/// </summary>
		public static bool SetObjectXml(object target, string xml, string rootName)
		{
			XmlElement root = LoadRoot(xml, rootName);
			if (root == null || target == null)
			{
				return false;
			}
			XmlNodeReader reader = new XmlNodeReader(root);
			reader.Read();
			return InvokeDeserialize(target, null, reader);
		}

		private static XmlElement LoadRoot(string xml, string rootName)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlElement root = doc.DocumentElement;
			if (root == null || (rootName != null && root.Name != rootName))
			{
				return null;
			}
			return root;
		}

		/// <summary>
		/// Saves value to the file as an XML document whose root element is rootName, through the
		/// Serialize method of serializeType.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SaveObject(object value, Type serializeType, string fileName, string rootName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				Save(value, serializeType, stream, rootName, Assembly.GetCallingAssembly());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SaveObject(object value, Type serializeType, Stream stream, string rootName)
		{
			Save(value, serializeType, stream, rootName, Assembly.GetCallingAssembly());
		}

		private static void Save(object value, Type serializeType, Stream stream, string rootName, Assembly assembly)
		{
			XmlTextWriter w = new XmlTextWriter(stream, new UTF8Encoding(false));
			w.Formatting = Formatting.Indented;
			w.WriteStartDocument();
			WriteObject(value, serializeType, rootName, w, assembly, null);
			w.WriteEndDocument();
			w.Flush();
		}

		/// <summary>
		/// Loads the object saved by SaveObject; null when the root element has another name or
		/// the object is not a baseType.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object LoadObject(Type baseType, string fileName, string rootName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				return Load(baseType, stream, rootName, Assembly.GetCallingAssembly());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object LoadObject(Type baseType, Stream stream, string rootName)
		{
			return Load(baseType, stream, rootName, Assembly.GetCallingAssembly());
		}

		private static object Load(Type baseType, Stream stream, string rootName, Assembly assembly)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			XmlElement root = doc.DocumentElement;
			if (root == null || root.Name != rootName)
			{
				return null;
			}
			return CreateObject(root, baseType, null, assembly, null, null);
		}

		#endregion

		#region Encoded values

		/// <summary>
		/// Base64 text of the binary serialization of a [Serializable] value.
		/// </summary>
		public static string EncodeObject(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, value);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		/// <summary>
		/// The value held in text written by EncodeObject (the encoded="true" form); null for
		/// empty text or a value that is not a type (when a type is given).
		/// </summary>
		public static object DecodeObject(string value, Type type)
		{
			if (value == null || value.Trim().Length == 0)
			{
				return null;
			}
			object result;
			using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(value.Trim())))
			{
				result = new BinaryFormatter().Deserialize(stream);
			}
			if (type != null && result != null && !type.IsInstanceOfType(result))
			{
				return null;
			}
			return result;
		}

		#endregion

		#region Values as text

		/// <summary>
		/// Whether values of the type are written as text with their type.
		/// </summary>
		private static bool CanWriteAsText(Type type)
		{
			if (type == typeof(string) || type.IsEnum || type.IsPrimitive || type == typeof(decimal)
				|| type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset) || type == typeof(Guid)
				|| type == typeof(Color) || typeof(Image).IsAssignableFrom(type) || type == typeof(Icon) || typeof(Font).IsAssignableFrom(type))
			{
				return true;
			}
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			// A reference converter gives names of components, which need a designer to be read
			// back.
			return converter != null && converter.GetType() != typeof(TypeConverter) && !(converter is ReferenceConverter)
				&& converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string));
		}

		private static bool TryFormat(object value, out string text)
		{
			text = null;
			if (value is string)
			{
				text = (string)value;
			}
			else if (value is Enum)
			{
				text = value.ToString();
			}
			else if (value is Color)
			{
				text = ColorToString((Color)value);
			}
			else if (value is Image)
			{
				text = ImageToString((Image)value);
			}
			else if (value is Icon)
			{
				text = IconToString((Icon)value);
			}
			else if (value is DateTime)
			{
				text = SerializeDateValue((DateTime)value);
			}
			else if (value is TimeSpan)
			{
				text = XmlConvert.ToString((TimeSpan)value);
			}
			else if (value is DateTimeOffset)
			{
				text = ((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture);
			}
			else if (value is float)
			{
				text = ((float)value).ToString("R", CultureInfo.InvariantCulture);
			}
			else if (value is double)
			{
				text = ((double)value).ToString("R", CultureInfo.InvariantCulture);
			}
			else if (value is Guid)
			{
				text = ((Guid)value).ToString();
			}
			else if (value is IConvertible && (value.GetType().IsPrimitive || value is decimal))
			{
				text = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			else if (CanWriteAsText(value.GetType()))
			{
				text = TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
			}
			return text != null;
		}

		/// <summary>
		/// The value of the type written as text by TryFormat; null when the type has no text form.
		/// </summary>
		private static object ParseText(string text, Type type)
		{
			if (type == typeof(string))
			{
				return text;
			}
			string s = text.Trim();
			if (type.IsEnum)
			{
				return Enum.Parse(type, s, true);
			}
			if (type == typeof(Color))
			{
				return DeserializeColorValue(s);
			}
			if (typeof(Image).IsAssignableFrom(type))
			{
				return DeserializeImage(s);
			}
			if (type == typeof(Icon))
			{
				return DeserializeIcon(s);
			}
			if (type == typeof(DateTime))
			{
				return DeserializeDateValue(s);
			}
			if (type == typeof(TimeSpan))
			{
				return XmlConvert.ToTimeSpan(s);
			}
			if (type == typeof(DateTimeOffset))
			{
				return DateTimeOffset.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			if (type == typeof(Guid))
			{
				return new Guid(s);
			}
			if (type == typeof(bool))
			{
				return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			}
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			if (converter != null && converter.CanConvertFrom(typeof(string)))
			{
				return converter.ConvertFromInvariantString(text);
			}
			return null;
		}

		/// <summary>
		/// The text written for a plain property value: invariant numbers, enum names, colors by
		/// name or #AARRGGBB, dates in round-trip form. Null gives null.
		/// </summary>
		public static string DefaultSerializeProp(object prop)
		{
			if (prop == null)
			{
				return null;
			}
			string text;
			if (TryFormat(prop, out text))
			{
				return text;
			}
			return prop.ToString();
		}

		/// <summary>
		/// Converts text written by DefaultSerializeProp back to the type of prop (the current
		/// value of the property); with a null prop the text itself is returned.
		/// </summary>
		public static object DefaultDeserializeProp(object prop, string value)
		{
			if (prop == null || value == null)
			{
				return value;
			}
			object result = ParseText(value, prop.GetType());
			return result ?? prop;
		}

		/// <summary>
		/// Whether value is the default of the property name of obj: the value of its
		/// DefaultValueAttribute, or else what its ShouldSerialize method says. A property that
		/// does not exist or has no default is never at its default.
		/// </summary>
		public static bool IsDefaultValue(object obj, string name, object value)
		{
			if (obj == null || name == null)
			{
				return false;
			}
			PropertyDescriptor property = TypeDescriptor.GetProperties(obj)[name];
			if (property == null)
			{
				return false;
			}
			DefaultValueAttribute attribute = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
			if (attribute != null)
			{
				return object.Equals(attribute.Value, value);
			}
			try
			{
				return !property.ShouldSerializeValue(obj);
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

		#region Calendars and format settings

		/// <summary>
		/// The Windows calendar identifier of the calendar (1 for the localized Gregorian
		/// calendar, 3 Japanese, 4 Taiwan, 5 Korean, 6 Hijri, 7 Thai Buddhist, 8 Hebrew, ...),
		/// read from the calendar's internal ID property; propertyInfo caches that property
		/// between calls. -1 for an unknown calendar, 0 for null.
		/// </summary>
		public static int GetCalendarID(Calendar calendar, ref PropertyInfo propertyInfo)
		{
			if (calendar == null)
			{
				return 0;
			}
			if (propertyInfo == null)
			{
				propertyInfo = typeof(Calendar).GetProperty("ID", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			}
			if (propertyInfo != null)
			{
				try
				{
					object id = propertyInfo.GetValue(calendar, null);
					if (id is int && (int)id > 0)
					{
						return (int)id;
					}
				}
				catch (Exception)
				{
				}
			}
			if (calendar is GregorianCalendar)
			{
				return (int)((GregorianCalendar)calendar).CalendarType;
			}
			if (calendar is JapaneseCalendar) return 3;
			if (calendar is TaiwanCalendar) return 4;
			if (calendar is KoreanCalendar) return 5;
			if (calendar is HijriCalendar) return 6;
			if (calendar is ThaiBuddhistCalendar) return 7;
			if (calendar is HebrewCalendar) return 8;
			if (calendar is JulianCalendar) return 13;
			if (calendar is JapaneseLunisolarCalendar) return 14;
			if (calendar is ChineseLunisolarCalendar) return 15;
			if (calendar is KoreanLunisolarCalendar) return 20;
			if (calendar is TaiwanLunisolarCalendar) return 21;
			if (calendar is PersianCalendar) return 22;
			if (calendar is UmAlQuraCalendar) return 23;
			return -1;
		}

		public static void SerializeNumberFormatInfo(NumberFormatInfo info, string name, XmlTextWriter w)
		{
			if (info == null)
			{
				return;
			}
			w.WriteStartElement(name);
			WriteFormatProperties(info, w);
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes the settings of the format, starting with its calendar (by identifier).
		/// </summary>
		public static void SerializeDateTimeFormatInfo(DateTimeFormatInfo info, string name, XmlTextWriter w)
		{
			if (info == null)
			{
				return;
			}
			w.WriteStartElement(name);
			PropertyInfo cache = null;
			w.WriteElementString("Calendar", GetCalendarID(info.Calendar, ref cache).ToString(CultureInfo.InvariantCulture));
			WriteFormatProperties(info, w);
			w.WriteEndElement();
		}

		private static void WriteFormatProperties(object info, XmlTextWriter w)
		{
			foreach (PropertyInfo property in FormatProperties(info.GetType()))
			{
				object value = property.GetValue(info, null);
				if (value == null)
				{
					continue;
				}
				if (value is string[])
				{
					w.WriteStartElement(property.Name);
					foreach (string item in (string[])value)
					{
						w.WriteElementString(ItemElement, item);
					}
					w.WriteEndElement();
				}
				else if (value is int[])
				{
					SerializeIntArray((int[])value, property.Name, w);
				}
				else
				{
					w.WriteElementString(property.Name, DefaultSerializeProp(value));
				}
			}
		}

		/// <summary>
		/// The settable properties of a format (the calendar is handled on its own), by name.
		/// </summary>
		private static List<PropertyInfo> FormatProperties(Type type)
		{
			List<PropertyInfo> list = new List<PropertyInfo>();
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
					&& property.Name != "Calendar")
				{
					list.Add(property);
				}
			}
			list.Sort(delegate(PropertyInfo a, PropertyInfo b) { return string.CompareOrdinal(a.Name, b.Name); });
			return list;
		}

		/// <summary>
		/// Builds the number format written by SerializeNumberFormatInfo from the element the
		/// reader is on; settings that are missing keep the invariant values.
		/// </summary>
		public static NumberFormatInfo DeserializeNumberFormatInfo(XmlNodeReader r)
		{
			XmlNode node = ReadNode(r);
			if (node == null)
			{
				return null;
			}
			NumberFormatInfo info = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
			ReadFormatProperties(info, node);
			return info;
		}

		/// <summary>
		/// Builds the date format written by SerializeDateTimeFormatInfo from the element the
		/// reader is on. A calendar other than the Gregorian one is taken from a culture that
		/// offers it; settings that are missing keep that culture's (or the invariant) values.
		/// </summary>
		public static DateTimeFormatInfo DeserializeDateTimeFormatInfo(XmlNodeReader r)
		{
			XmlNode node = ReadNode(r);
			if (node == null)
			{
				return null;
			}
			DateTimeFormatInfo info = null;
			XmlNode calendarNode = node["Calendar"];
			int id;
			if (calendarNode != null && int.TryParse(calendarNode.InnerText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && id != 1)
			{
				info = FormatWithCalendar(id);
			}
			if (info == null)
			{
				info = (DateTimeFormatInfo)CultureInfo.InvariantCulture.DateTimeFormat.Clone();
			}
			ReadFormatProperties(info, node);
			return info;
		}

		private static readonly Dictionary<int, CultureInfo> cultureByCalendar = new Dictionary<int, CultureInfo>();

		/// <summary>
		/// A writable date format using the calendar with the identifier, from the first culture
		/// that offers it; null when no culture does.
		/// </summary>
		private static DateTimeFormatInfo FormatWithCalendar(int id)
		{
			CultureInfo culture;
			PropertyInfo cache = null;
			lock (cultureByCalendar)
			{
				if (!cultureByCalendar.TryGetValue(id, out culture))
				{
					foreach (CultureInfo candidate in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
					{
						foreach (Calendar optional in candidate.OptionalCalendars)
						{
							if (GetCalendarID(optional, ref cache) == id)
							{
								culture = candidate;
								break;
							}
						}
						if (culture != null)
						{
							break;
						}
					}
					cultureByCalendar[id] = culture;
				}
			}
			if (culture == null)
			{
				return null;
			}
			DateTimeFormatInfo info = (DateTimeFormatInfo)new CultureInfo(culture.Name, false).DateTimeFormat.Clone();
			foreach (Calendar optional in culture.OptionalCalendars)
			{
				if (GetCalendarID(optional, ref cache) == id)
				{
					try
					{
						info.Calendar = optional;
						return info;
					}
					catch (ArgumentException)
					{
					}
				}
			}
			return null;
		}

		private static void ReadFormatProperties(object info, XmlNode node)
		{
			Type type = info.GetType();
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				PropertyInfo property = type.GetProperty(child.Name, BindingFlags.Instance | BindingFlags.Public);
				if (property == null || !property.CanWrite || property.Name == "Calendar")
				{
					continue;
				}
				try
				{
					object value;
					if (property.PropertyType == typeof(string[]) || property.PropertyType == typeof(int[]))
					{
						List<string> items = new List<string>();
						foreach (XmlNode item in child.ChildNodes)
						{
							if (item.NodeType == XmlNodeType.Element && item.Name == ItemElement)
							{
								items.Add(item.InnerText);
							}
						}
						if (property.PropertyType == typeof(string[]))
						{
							value = items.ToArray();
						}
						else
						{
							int[] numbers = new int[items.Count];
							for (int i = 0; i < numbers.Length; i++)
							{
								numbers[i] = XmlConvert.ToInt32(items[i].Trim());
							}
							value = numbers;
						}
					}
					else
					{
						value = ParseText(child.InnerText, property.PropertyType);
					}
					if (value != null)
					{
						property.SetValue(info, value, null);
					}
				}
				catch (TargetInvocationException)
				{
					// A setting the format refuses (a pattern or name list of the wrong form)
					// keeps its current value.
				}
				catch (FormatException)
				{
				}
				catch (ArgumentException)
				{
				}
			}
		}

		#endregion
	}
}
