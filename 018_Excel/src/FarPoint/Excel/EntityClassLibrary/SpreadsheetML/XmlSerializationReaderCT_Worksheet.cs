namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Reads single elements of a worksheet part (page setup, print options, header and footer, tab
    /// colour, protection) into their entities, the reader standing on the element; reading moves it
    /// past the element.
    /// </summary>
    public class XmlSerializationReaderCT_Worksheet
    {
        private static readonly Dictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();

        private XmlNameTable nameTable;

        /// <summary>Takes the name table of the reader the elements are read from.</summary>
        public void InitIDsInternal(XmlReader reader)
        {
            nameTable = reader.NameTable;
        }

        public CT_Color Read2_CT_Color(XmlReader reader)
        {
            return ReadElement<CT_Color>(reader);
        }

        public CT_PageSetUpPr Read4_CT_PageSetUpPr(XmlReader reader)
        {
            return ReadElement<CT_PageSetUpPr>(reader);
        }

        public CT_PrintOptions Read81_CT_PrintOptions(XmlReader reader)
        {
            return ReadElement<CT_PrintOptions>(reader);
        }

        public CT_PageSetup Read86_CT_PageSetup(XmlReader reader)
        {
            return ReadElement<CT_PageSetup>(reader);
        }

        public CT_HeaderFooter Read87_CT_HeaderFooter(XmlReader reader)
        {
            return ReadElement<CT_HeaderFooter>(reader);
        }

        public static CT_SheetProtection Read49_CT_WorksheetProtection(XmlReader reader)
        {
            return ReadElement<CT_SheetProtection>(reader);
        }

        /// <summary>
        /// Reads the element the reader stands on as <typeparamref name="T"/> (its name and
        /// namespace as the file writes them). One serializer is kept per type and element name.
        /// </summary>
        internal static T ReadElement<T>(XmlReader reader) where T : class
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.MoveToContent();
            }
            string key = typeof(T).FullName + "|" + reader.NamespaceURI + "|" + reader.LocalName;
            XmlSerializer serializer;
            lock (serializers)
            {
                if (!serializers.TryGetValue(key, out serializer))
                {
                    XmlRootAttribute root = new XmlRootAttribute(reader.LocalName);
                    root.Namespace = reader.NamespaceURI;
                    serializer = new XmlSerializer(typeof(T), root);
                    serializers.Add(key, serializer);
                }
            }
            return serializer.Deserialize(reader) as T;
        }
    }
}
