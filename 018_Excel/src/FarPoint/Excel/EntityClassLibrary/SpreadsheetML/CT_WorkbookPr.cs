/*
 * Maps workbookPr; only date1904 is kept, telling whether date serial numbers count from 1904
 * rather than 1900.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Workbook properties.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_WorkbookPr
    {
        /// <summary>
        /// Written only when date1904Specified is true, which reading sets when the attribute is
        /// present.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("date1904")]
        public bool date1904;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date1904Specified;
    }
}
