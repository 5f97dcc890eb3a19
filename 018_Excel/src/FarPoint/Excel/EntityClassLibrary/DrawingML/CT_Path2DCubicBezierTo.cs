namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A cubic Bezier curve of a path (two control points and end point).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Path2DCubicBezierTo
    {
        [System.Xml.Serialization.XmlElementAttribute("pt")]
        public CT_AdjPoint2D[] pt;
    }
}
