namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Whether an axis runs from minimum to maximum or the other way round (val).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Orientation
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_Orientation val;
    }
}
