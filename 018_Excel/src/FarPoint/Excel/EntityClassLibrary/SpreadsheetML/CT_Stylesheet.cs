/*
 * Maps the styleSheet root element, whose lists refer to each other's entries by zero-based index,
 * such as a cell format's font id into fonts. Each list is a child element left out when null.
 * namedStyleXfs is not serialized; it is created with every instance, including the ones
 * XmlSerializer builds while reading, so it is never null at first.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The styles part: number formats, fonts, fills, borders, cell formats and named styles.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    [System.Xml.Serialization.XmlRootAttribute("styleSheet", Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main", IsNullable=false)]
    public class CT_Stylesheet
    {
        [System.Xml.Serialization.XmlElementAttribute("numFmts")]
        public CT_NumFmts numFmts;

        [System.Xml.Serialization.XmlElementAttribute("fonts")]
        public CT_Fonts fonts;

        [System.Xml.Serialization.XmlElementAttribute("fills")]
        public CT_Fills fills;

        [System.Xml.Serialization.XmlElementAttribute("borders")]
        public CT_Borders borders;

        /// <summary>
        /// cellStyleXfs holds the formats of named styles; cellXfs entries point into it through
        /// xfId.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cellStyleXfs")]
        public CT_CellStyleXfs cellStyleXfs;

        [System.Xml.Serialization.XmlElementAttribute("cellXfs")]
        public CT_CellXfs cellXfs;

        [System.Xml.Serialization.XmlElementAttribute("cellStyles")]
        public CT_CellStyles cellStyles;

        /// <summary>
        /// Table style elements refer to entries of dxfs by index through their dxfId.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("dxfs")]
        public CT_Dxfs dxfs;

        [System.Xml.Serialization.XmlElementAttribute("tableStyles")]
        public CT_TableStyles tableStyles;

        [System.Xml.Serialization.XmlElementAttribute("colors")]
        public CT_Colors colors;

        /// <summary>The formats of the named cell styles read so far, by style name.</summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Collections.Hashtable namedStyleXfs = new System.Collections.Hashtable();
    }
}
