namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>One data validation: its kind, whether a blank is allowed, whether a wrong entry is refused with a message, the cells and the first formula (for a list, the quoted items or the range holding them).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_DataValidation
    {
        [XmlElement("formula1")]
        public string formula1;
        [XmlAttribute("type"), DefaultValue(ST_DataValidationType.none)]
        public ST_DataValidationType type = ST_DataValidationType.none;
        [XmlAttribute("allowBlank"), DefaultValue(false)]
        public bool allowBlank;
        [XmlAttribute("showErrorMessage"), DefaultValue(false)]
        public bool showErrorMessage;
        [XmlAttribute("sqref")]
        public string[] sqref;
    }
}
