namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The autofilter of a sheet (autoFilter element): its range and the filter of each filtered column.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_AutoFilter
    {
        [XmlElement("filterColumn")]
        public CT_FilterColumn[] filterColumn;
        [XmlAttribute("ref")]
        public string @ref;
    }
}
