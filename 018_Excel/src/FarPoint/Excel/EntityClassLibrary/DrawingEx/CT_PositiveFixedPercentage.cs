namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A percentage from 0 to 100000 (thousandths of a percent), or with a percent sign.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_PositiveFixedPercentage
    {
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public string val;
    }
}
