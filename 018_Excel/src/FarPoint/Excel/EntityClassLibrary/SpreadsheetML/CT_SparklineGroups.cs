namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_SparklineGroups
    {
        [System.Xml.Serialization.XmlElementAttribute("sparklineGroup")]
        public CT_SparklineGroup[] sparklineGroup;
    }
}
