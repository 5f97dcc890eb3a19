namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Whether a manual layout sizes the inner plot area or the outer one (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_LayoutTarget
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_LayoutTarget val;
    }
}
