namespace BRASATEC.Data.XmlSerializers.Core
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Reads and writes objects of type T as XML. The namespace argument is the default XML
    /// namespace of the elements; an empty one writes them without a namespace. Extra types are
    /// the derived types the object graph may hold.
    /// </summary>
    public static class XmlSerializer<T>
    {
        public static T ReadFromFile(string fileName, Type[] extraTypes, string defaultNamespace)
        {
            using (var reader = XmlReader.Create(fileName))
            {
                return (T)Create(extraTypes, defaultNamespace).Deserialize(reader);
            }
        }

        public static void WriteToFile(string fileName, T value, Type[] extraTypes, string defaultNamespace)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                Create(extraTypes, defaultNamespace).Serialize(writer, value);
            }
        }

        public static T ReadFromString(string xml, string defaultNamespace)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)Create(null, defaultNamespace).Deserialize(reader);
            }
        }

        public static string WriteToString(T value, string defaultNamespace)
        {
            using (var writer = new StringWriter())
            {
                Create(null, defaultNamespace).Serialize(writer, value);
                return writer.ToString();
            }
        }

        private static System.Xml.Serialization.XmlSerializer Create(Type[] extraTypes, string defaultNamespace)
        {
            return new System.Xml.Serialization.XmlSerializer(typeof(T), null, extraTypes ?? Type.EmptyTypes, null,
                string.IsNullOrEmpty(defaultNamespace) ? null : defaultNamespace);
        }
    }
}
