/*
 * WriteObject tries three encodings in turn: the host serializer, then a reflected Serialize
 * method, then plain text. ReadObject reverses them by checking which attribute the element
 * carries: class for the first two, type for text. FindType and FindMethod resolve names by
 * reflection on both sides, and TryFormat and Parse are the matching invariant-culture text
 * conversions. ObjectSerializer is static state shared by both directions, so setting it changes
 * every later write and read in the process.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Reads and writes the host's own objects inside the extension parts of a file: an object that saves itself
    /// (a Serialize(XmlTextWriter)/Deserialize(XmlNodeReader) pair) is written in an element naming its class, any
    /// other value as text naming its type (or encoded when it has no text form but is serializable). Readers are left
    /// on the last node of the element read, so a loop of Read() goes on with the next element.
    /// </summary>
    public static class OpenXmlHelper
    {
        /// <summary>
        /// Attribute names that WriteObject writes and ReadObject looks for; the two methods must
        /// agree on each of them for an element to be read back.
        /// </summary>
        private const string ClassAttribute = "class";
        private const string TypeAttribute = "type";
        private const string AssemblyAttribute = "assembly";
        private const string EncodedAttribute = "encoded";

        /// <summary>A host's own writer and reader of objects, asked before the built-in ways (null: none).</summary>
        public static IObjectXmlSerializer ObjectSerializer { get; set; }

        /// <summary>Writes <paramref name="value"/> as an element <paramref name="name"/>; null writes nothing.</summary>
        public static void WriteObject(XmlWriter writer, string name, object value) => WriteObject(writer, name, value, null);

        /// <summary>Writes <paramref name="value"/> as an element <paramref name="name"/> (in namespace <paramref name="ns"/> when given).</summary>
        public static void WriteObject(XmlWriter writer, string name, object value, string ns)
        {
            // A null writer, a null value or an empty name writes nothing at all, not even an
            // empty element.
            if (writer == null || value == null || string.IsNullOrEmpty(name)) return;
            var type = value.GetType();
            // The host serializer is asked before any built-in way; its element carries class and
            // assembly, so ReadObject takes the class branch and asks the serializer again through
            // CanRead.
            if (ObjectSerializer != null && ObjectSerializer.CanWrite(value))
            {
                writer.WriteStartElement(name, ns ?? string.Empty);
                writer.WriteAttributeString(ClassAttribute, type.FullName);
                writer.WriteAttributeString(AssemblyAttribute, type.Assembly.GetName().Name);
                ObjectSerializer.Write(writer, value);
                writer.WriteEndElement();
                return;
            }
            // FindMethod also matches explicit interface implementations and any parameter type an
            // XmlTextWriter can be passed as, such as XmlWriter.
            var serialize = FindMethod(type, "Serialize", typeof(XmlTextWriter));
            if (serialize != null)
            {
                // The object writes into a separate XmlTextWriter over a string, and the result is
                // then copied, so whatever Serialize writes reaches the caller's writer only as
                // one complete element.
                var text = new StringWriter(CultureInfo.InvariantCulture);
                var inner = new XmlTextWriter(text);
                inner.WriteStartElement(name);
                inner.WriteAttributeString(ClassAttribute, type.FullName);
                inner.WriteAttributeString(AssemblyAttribute, type.Assembly.GetName().Name);
                serialize.Invoke(value, new object[] { inner });
                inner.WriteEndElement();
                inner.Flush();
                using (var r = XmlReader.Create(new StringReader(text.ToString())))
                {
                    r.MoveToContent();
                    // With no namespace the element is copied as it is; with one, only the outer
                    // element is recreated in ns, while its attributes and children are copied in
                    // the namespace they were written in.
                    if (ns == null) writer.WriteNode(r, true);
                    else
                    {
                        writer.WriteStartElement(name, ns);
                        writer.WriteAttributes(r, true);
                        if (!r.IsEmptyElement)
                        {
                            // Read steps past the start tag; each WriteNode copies one child and
                            // advances past it, so the loop stops on the end tag.
                            r.Read();
                            while (!r.EOF && r.NodeType != XmlNodeType.EndElement) writer.WriteNode(r, true);
                        }
                        writer.WriteEndElement();
                    }
                }
                return;
            }
            string content;
            bool encoded = false;
            // An image is stored as PNG bytes in Base64 and marked encoded, which is how
            // ReadObject knows to rebuild it through Image.FromStream.
            if (value is System.Drawing.Image image)
            {
                using (var stream = new MemoryStream())
                {
                    image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    content = Convert.ToBase64String(stream.ToArray());
                }
                encoded = true;
            }
            else if (!TryFormat(value, out content))
            {
                // A value with no text form whose type is not marked serializable is dropped: no
                // element is written.
                if (!type.IsSerializable) return;
                using (var stream = new MemoryStream())
                {
                    // The whole object graph is serialized and Base64 encoded; reading it back
                    // needs the same type to be loadable.
                    new BinaryFormatter().Serialize(stream, value);
                    content = Convert.ToBase64String(stream.ToArray());
                }
                encoded = true;
            }
            writer.WriteStartElement(name, ns ?? string.Empty);
            writer.WriteAttributeString(TypeAttribute, type.FullName);
            // The assembly is left out for core library types, since FindType then finds them
            // through Type.GetType by name alone.
            if (type.Assembly != typeof(object).Assembly) writer.WriteAttributeString(AssemblyAttribute, type.Assembly.GetName().Name);
            if (encoded) writer.WriteAttributeString(EncodedAttribute, "true");
            writer.WriteString(content);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the object of the element the reader is on (written by <see cref="WriteObject(XmlWriter, string, object, string)"/>);
        /// null when its type can't be found. The reader is left on the element's end (on the element when empty).
        /// </summary>
        public static object ReadObject(XmlReader reader)
        {
            if (reader == null) return null;
            // An attribute node moves back to its element; any node other than an element gives
            // null without moving the reader.
            if (reader.NodeType == XmlNodeType.Attribute) reader.MoveToElement();
            if (reader.NodeType != XmlNodeType.Element) return null;
            var document = new XmlDocument();
            // The subtree reader limits loading to this one element, and disposing it leaves the
            // outer reader on that element's last node.
            using (var sub = reader.ReadSubtree())
            {
                sub.MoveToContent();
                document.Load(sub);
            }
            var node = document.DocumentElement;
            if (node == null) return null;
            string className = node.GetAttribute(ClassAttribute);
            string typeName = node.GetAttribute(TypeAttribute);
            string assemblyName = node.GetAttribute(AssemblyAttribute);
            // A class attribute names an object rebuilt by its constructor and then its serializer
            // or Deserialize method; a type attribute names a value rebuilt from text; an element
            // with neither gives null.
            if (className.Length > 0)
            {
                var type = FindType(className, assemblyName);
                if (type == null) return null;
                object target;
                try
                {
                    // The true argument allows a non-public parameterless constructor; a type with
                    // none gives null, while an exception thrown by the constructor itself still
                    // escapes.
                    target = Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return null;
                }
                if (ObjectSerializer != null && ObjectSerializer.CanRead(type))
                {
                    // Read moves the node reader onto the element itself before it is handed over.
                    using (var r = new XmlNodeReader(node)) { r.Read(); ObjectSerializer.Read(r, target); }
                    return target;
                }
                var deserialize = FindMethod(type, "Deserialize", typeof(XmlNodeReader));
                // With neither a host reader nor a Deserialize method, the instance is returned
                // holding only what its constructor set.
                if (deserialize != null)
                    using (var r = new XmlNodeReader(node))
                    {
                        r.Read();
                        deserialize.Invoke(target, new object[] { r });
                    }
                return target;
            }
            if (typeName.Length > 0)
            {
                var type = FindType(typeName, assemblyName);
                if (type == null) return null;
                string text = node.InnerText;
                // Encoded text is Base64: an Image type is rebuilt from its PNG bytes, and any
                // other type by binary deserialization.
                if (node.GetAttribute(EncodedAttribute) == "true")
                {
                    var bytes = Convert.FromBase64String(text);
                    if (typeof(System.Drawing.Image).IsAssignableFrom(type))
                        return System.Drawing.Image.FromStream(new MemoryStream(bytes));
                    using (var stream = new MemoryStream(bytes))
                        return new BinaryFormatter().Deserialize(stream);
                }
                // Plain text goes through Parse, which gives null for a type it cannot read.
                return Parse(text, type);
            }
            return null;
        }

        /// <summary>The attribute the reader is on as a boolean ("1" and "true" are true).</summary>
        public static bool ReadAttributeAsBoolean(XmlReader reader)
        {
            // A null reader or a null value gives false; "TRUE" counts as true because case is
            // ignored, but "yes" does not.
            string v = reader?.Value;
            return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Passes over the element the reader is on, leaving the reader on its end (on the element when empty).</summary>
        public static void IgnoreReadingElement(XmlReader reader)
        {
            if (reader == null) return;
            if (reader.NodeType == XmlNodeType.Attribute) reader.MoveToElement();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement) return;
            // The depth is recorded so that a nested element's end tag does not stop the skip
            // early; for example, an element at depth 2 ends only at an end tag at depth 2, and
            // the loop also stops if the input runs out.
            int depth = reader.Depth;
            while (reader.Read())
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth) return;
        }

        /// <summary>
        /// Gives the invariant text Parse reads back, for example 1.5 as "1.5", a DateTime in
        /// round-trip "o" form and a TimeSpan in "c" form.
        /// </summary>
        private static bool TryFormat(object value, out string text)
        {
            var type = value.GetType();
            switch (value)
            {
                case string s: text = s; return true;
                case bool b: text = b ? "true" : "false"; return true;
                case DateTime d: text = d.ToString("o", CultureInfo.InvariantCulture); return true;
                case TimeSpan t: text = t.ToString("c", CultureInfo.InvariantCulture); return true;
                case Guid g: text = g.ToString(); return true;
                case Enum e: text = e.ToString(); return true;
                // Only primitives and decimal reach this case; other IFormattable types fall
                // through to the type converter below.
                case IFormattable f when type.IsPrimitive || value is decimal: text = f.ToString(null, CultureInfo.InvariantCulture); return true;
                case byte[] bytes: text = Convert.ToBase64String(bytes); return true;
            }
            var converter = TypeDescriptor.GetConverter(type);
            // The converter must convert both to and from string so that Parse can read the text
            // back; the base TypeConverter is excluded outright.
            if (converter != null && converter.GetType() != typeof(TypeConverter) && converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
            {
                text = converter.ConvertToInvariantString(value);
                // A converter that returns null counts as failure, so the value falls back to
                // binary encoding if its type is serializable.
                return text != null;
            }
            text = null;
            return false;
        }

        /// <summary>
        /// Matches TryFormat type by type, though bool also accepts "1" and enum names match
        /// regardless of case; malformed text throws from the parse call rather than giving null.
        /// </summary>
        private static object Parse(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(bool)) return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(Guid)) return new Guid(text);
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(byte[])) return Convert.FromBase64String(text);
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            var converter = TypeDescriptor.GetConverter(type);
            return converter != null && converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromInvariantString(text) : null;
        }

        /// <summary>
        /// Searches the loaded assembly with the given name first, then loads that assembly, then
        /// tries the name alone and finally every loaded assembly; a missing assembly file is
        /// ignored so that the later searches still run.
        /// </summary>
        private static Type FindType(string typeName, string assemblyName)
        {
            Type type = null;
            if (!string.IsNullOrEmpty(assemblyName))
            {
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    if (a.GetName().Name == assemblyName) { type = a.GetType(typeName, false); if (type != null) return type; }
                try
                {
                    type = Assembly.Load(assemblyName).GetType(typeName, false);
                }
                catch (IOException)
                {
                }
                if (type != null) return type;
            }
            type = Type.GetType(typeName, false);
            if (type != null) return type;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = a.GetType(typeName, false);
                if (type != null) return type;
            }
            return null;
        }

        /// <summary>
        /// Searches the type and then each of its interfaces, public or not, and returns the first
        /// match; a name ending in ".Serialize" or ".Deserialize" is an explicit interface
        /// implementation.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name, Type parameter)
        {
            foreach (var t in new[] { type }.Concat(type.GetInterfaces()))
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name && !m.Name.EndsWith("." + name, StringComparison.Ordinal)) continue;
                    var p = m.GetParameters();
                    if (p.Length == 1 && p[0].ParameterType.IsAssignableFrom(parameter)) return m;
                }
            return null;
        }

        /// <summary>
        /// Yields the given types first and then the interfaces, which sets FindMethod's search
        /// order.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Type> Concat(this Type[] first, Type[] second)
        {
            foreach (var t in first) yield return t;
            foreach (var t in second) yield return t;
        }
    }

    /// <summary>A host's way of writing and reading its own objects in extension parts.</summary>
    public interface IObjectXmlSerializer
    {
        /// <summary>
        /// Asked for each value WriteObject gets; true makes Write fill the element after its class
        /// and assembly attributes.
        /// </summary>
        bool CanWrite(object value);

        /// <summary>Writes the content of the element opened for <paramref name="value"/>.</summary>
        void Write(XmlWriter writer, object value);

        /// <summary>
        /// Asked with the type named by a class attribute once an instance has been created; true
        /// hands that instance to Read.
        /// </summary>
        bool CanRead(Type type);

        /// <summary>Reads the element the reader is on into <paramref name="target"/>.</summary>
        void Read(XmlReader reader, object target);
    }
}
