/*
 * Carries only shape properties for a chart surface; when spPr is null the serializer writes the
 * element with no children.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The floor or a wall of a 3-D chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_Surface
    {
        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;
    }
}
