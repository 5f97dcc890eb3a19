namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The drawing part of a worksheet: its shapes, pictures, charts and groups, each held by a two-cell, one-cell or absolute anchor.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    [System.Xml.Serialization.XmlRootAttribute("wsDr", Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing", IsNullable=false)]
    public class CT_Drawing1
    {
        [System.Xml.Serialization.XmlElementAttribute("twoCellAnchor")]
        public CT_TwoCellAnchor[] twoCellAnchor;

        [System.Xml.Serialization.XmlElementAttribute("oneCellAnchor")]
        public CT_OneCellAnchor[] oneCellAnchor;

        [System.Xml.Serialization.XmlElementAttribute("absoluteAnchor")]
        public CT_AbsoluteAnchor[] absoluteAnchor;
    }
}
