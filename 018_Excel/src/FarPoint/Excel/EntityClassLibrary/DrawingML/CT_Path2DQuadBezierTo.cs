namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A quadratic Bezier curve of a path (control point and end point).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Path2DQuadBezierTo
    {
        [System.Xml.Serialization.XmlElementAttribute("pt")]
        public CT_AdjPoint2D[] pt;
    }
}
