namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The rotation of a 3-D chart around its y axis, in degrees (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_RotY
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort val;
    }
}
