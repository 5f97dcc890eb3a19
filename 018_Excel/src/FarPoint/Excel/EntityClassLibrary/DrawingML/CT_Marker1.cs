namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A point over a chart as fractions (0 to 1) of its width and height.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chartDrawing")]
    public class CT_Marker1
    {
        [System.Xml.Serialization.XmlElementAttribute("x")]
        public double x;

        [System.Xml.Serialization.XmlElementAttribute("y")]
        public double y;
    }
}
