/*
 * Maps the list of values that a filtered column shows.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The values a filtered column shows.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Filters
    {
        /// <summary>
        /// One filter element per entry, written in array order, with no wrapper element around
        /// them.
        /// </summary>
        [XmlElement("filter")]
        public CT_Filter[] filter;
    }
}
