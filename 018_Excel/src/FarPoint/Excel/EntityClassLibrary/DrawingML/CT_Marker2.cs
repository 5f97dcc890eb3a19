namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A cell position of an anchor: zero-based column and row, and offsets into that cell in EMUs.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_Marker2
    {
        [System.Xml.Serialization.XmlElementAttribute("col")]
        public int col;

        [System.Xml.Serialization.XmlElementAttribute("colOff")]
        public long colOff;

        [System.Xml.Serialization.XmlElementAttribute("row")]
        public int row;

        [System.Xml.Serialization.XmlElementAttribute("rowOff")]
        public long rowOff;
    }
}
