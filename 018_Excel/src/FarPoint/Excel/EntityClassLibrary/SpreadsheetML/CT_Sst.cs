/*
 * Maps the sst root element so the shared strings part can be read or written directly by
 * XmlSerializer. Cells of string type refer to an entry by its zero-based position in si, so
 * reordering or removing entries changes which text those cells show.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The shared string table.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    [System.Xml.Serialization.XmlRootAttribute("sst", Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main", IsNullable=false)]
    public class CT_Sst
    {
        [System.Xml.Serialization.XmlElementAttribute("si")]
        public CT_Rst[] si;

        /// <summary>
        /// count and uniqueCount are written only when their Specified flags are true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("count")]
        public uint count;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool countSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("uniqueCount")]
        public uint uniqueCount;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool uniqueCountSpecified;
    }
}
