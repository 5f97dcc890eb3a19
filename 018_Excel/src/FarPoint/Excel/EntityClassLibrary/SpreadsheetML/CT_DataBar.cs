namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A data bar rule: its two thresholds, bar color and whether the value is shown.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_DataBar
    {
        [System.Xml.Serialization.XmlElementAttribute("cfvo")]
        public CT_Cfvo[] cfvo;

        [System.Xml.Serialization.XmlElementAttribute("color")]
        public CT_Color color;

        [System.Xml.Serialization.XmlAttributeAttribute("showValue")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool showValue = true;
    }
}
