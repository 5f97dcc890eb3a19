/*
 * Creates and caches one IStreamSerializer per type. It uses XmlFileSerializer for the shared
 * string, workbook, stylesheet, worksheet, office style sheet, content types and relationships
 * entity types, and StreamSerializer for all others. BooleanToOneZeroXmlWriter is an XmlTextWriter
 * that rewrites boolean attribute values as 1 and 0.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;

namespace FarPoint.Excel
{
    internal class SerializerBuilder
    {
        /// <summary>
        /// Keyed by Type.FullName, so each type gets one serializer instance that later calls
        /// reuse.
        /// </summary>
        private static Hashtable serializerCache = new Hashtable();
        public static IStreamSerializer GetSerializerByType(Type type)
        {
            if (null == type)
            {
                return null;
            }
            if (serializerCache.ContainsKey(type.FullName))
            {
                return (IStreamSerializer)serializerCache[type.FullName];
            }
            IStreamSerializer ret = null;
            //create special serializers
            if (type == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Sst)
				|| type == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Workbook)
				|| type == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Stylesheet)
			    || type == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Worksheet)
				|| type == typeof(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet)
                || type == typeof(FarPoint.Excel.EntityClassLibrary.Package.CT_Types)
                || type == typeof(FarPoint.Excel.EntityClassLibrary.Package.CT_Relationships))
            {
                ret = new XmlFileSerializer(type);
            }
            //else create streamserializer
            else
            {
                ret = new StreamSerializer(type);
            }

            if (null != ret)
            {
                // Hashtable.Add throws on a repeated key, but the lookup above returns first for a
                // cached name, so each name is added once here.
                serializerCache.Add(type.FullName, ret);
            }
            return ret;
        }
    }
    internal class XmlFileSerializer : StreamSerializer
    {
        public XmlFileSerializer(Type type) : base(type) { }
        public void Serialize(string fileName, object obj)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Opens the file and delegates to the inherited stream overload; a missing file yields
        /// null.
        /// </summary>
        public object Deserialize(string fileName)
        {
            object obj = null;
            if (File.Exists(fileName))
            {
                using (Stream stream = File.OpenRead(fileName))
                {
                    obj = this.Deserialize(stream);
                    stream.Close();
                }
            }
            return obj;
        }
    }
    internal class BooleanToOneZeroXmlWriter : XmlTextWriter
    {
        /// <summary>
        /// True between WriteStartAttribute and WriteEndAttribute, so only attribute text is
        /// rewritten.
        /// </summary>
        private bool inAttribute;
        public BooleanToOneZeroXmlWriter(Stream stream, System.Text.Encoding encoding)
            : base(stream, encoding)
        {

        }
        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            this.inAttribute = true;
            base.WriteStartAttribute(prefix, localName, ns);
        }
        public override void WriteEndAttribute()
        {
            this.inAttribute = false;
            base.WriteEndAttribute();
        }
        /// <summary>
        /// Only the exact lowercase strings true and false change. An attribute value of True, or
        /// element text true, passes through unchanged.
        /// </summary>
        public override void WriteString(string text)
        {
            if (this.inAttribute)
            {
                if (text == "true")
                {
                    base.WriteString("1");
                }
                else if (text == "false")
                {
                    base.WriteString("0");
                }
                else
                {
                    base.WriteString(text);
                }
            }
            else
            {
                base.WriteString(text);
            }
        }
    }
    /// <summary>
    /// Contract that SerializerBuilder returns: stream-based writing and reading, plus the Type the
    /// serializer handles.
    /// </summary>
    internal interface IStreamSerializer
    {
        void Serialize(Stream stream, Object obj);
        Object Deserialize(Stream stream);
        Type Type { get; }
    }
}
