/*
 * Maps the pageMargins element of a sheet as six doubles.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Page margins of a sheet, in inches.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_PageMargins
    {
        /// <summary>
        /// None of the six has a Specified flag or a default, so all six are always written and any
        /// missing attribute reads as 0. A new instance therefore writes zero margins unless each
        /// field is set.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("left")]
        public double left;

        [System.Xml.Serialization.XmlAttributeAttribute("right")]
        public double right;

        [System.Xml.Serialization.XmlAttributeAttribute("top")]
        public double top;

        [System.Xml.Serialization.XmlAttributeAttribute("bottom")]
        public double bottom;

        [System.Xml.Serialization.XmlAttributeAttribute("header")]
        public double header;

        [System.Xml.Serialization.XmlAttributeAttribute("footer")]
        public double footer;
    }
}
