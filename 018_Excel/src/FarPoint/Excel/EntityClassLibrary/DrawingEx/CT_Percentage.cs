namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A percentage in thousandths of a percent (for example 65000), or with a percent sign.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Percentage
    {
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public string val;
    }
}
