/*
 * Extension methods that turn DataContract objects into indented XML text and back, using
 * DataContractSerializer over an in-memory stream. Serialize writes the object, reads the bytes
 * back as a string and passes that string through XmlBeautifier; Deserialize encodes the text as
 * UTF-8 and reads the object from it.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace CommonUtils {
    public static class GbXmlSerializer {
        public static T Deserialize<T>(this string s) {
            // Null or empty text gives default(T): null for classes, zeroed values for structs.
            if (string.IsNullOrEmpty(s)) return default(T);

            using (Stream stream = new MemoryStream()) {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(s);
                stream.Write(data, 0, data.Length);
                // Rewinds after writing so ReadObject starts at the first byte.
                stream.Position = 0;
                DataContractSerializer deserializer = new DataContractSerializer(typeof(T));
                return (T) deserializer.ReadObject(stream);
            }
        }

        public static string Serialize(this object obj) {
            string retVal;

            using (MemoryStream memoryStream = new MemoryStream()) {
                using (StreamReader reader = new StreamReader(memoryStream)) {
                    // Uses the runtime type, so a derived object is written with its own contract;
                    // a null obj throws NullReferenceException here.
                    DataContractSerializer serializer = new DataContractSerializer(obj.GetType());
                    serializer.WriteObject(memoryStream, obj);
                    memoryStream.Position = 0;

                    retVal = XmlBeautifier(reader.ReadToEnd());
                }
            }

            return retVal;
        }

        public static string XmlBeautifier(this string xml) {
            StringBuilder sb = new StringBuilder();
            // Invalid XML makes Parse throw. The output has no declaration, is indented, and puts
            // each attribute on its own line.
            XElement element = XElement.Parse(xml);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            settings.NewLineOnAttributes = true;

            using (XmlWriter xmlWriter = XmlWriter.Create(sb, settings)) {
                element.Save(xmlWriter);
            }

            return sb.ToString();
        }
    }
}
