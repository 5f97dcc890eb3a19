namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Page margins of a sheet, in inches.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_PageMargins
    {
        [System.Xml.Serialization.XmlAttributeAttribute("left")]
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double left = 0D;

        [System.Xml.Serialization.XmlAttributeAttribute("right")]
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double right = 0D;

        [System.Xml.Serialization.XmlAttributeAttribute("top")]
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double top = 0D;

        [System.Xml.Serialization.XmlAttributeAttribute("bottom")]
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double bottom = 0D;

        [System.Xml.Serialization.XmlAttributeAttribute("header")]
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double header = 0D;

        [System.Xml.Serialization.XmlAttributeAttribute("footer")]
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double footer = 0D;
    }
}
