namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>An element of a table style and the format it applies.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_TableStyleElement
    {
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public ST_TableStyleType type;

        [System.Xml.Serialization.XmlAttributeAttribute("size")]
        public uint size;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sizeSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("dxfId")]
        public uint dxfId;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dxfIdSpecified;

        /// <summary>The differential format dxfId names, resolved when the styles are read.</summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public Dxf dxf;
    }
}
