namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The filter of one column of an autofilter, by its 0-based place in the range.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_FilterColumn
    {
        [XmlElement("filters")]
        public CT_Filters filters;
        [XmlAttribute("colId")]
        public uint colId;
    }
}
