namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A colour of a chart style entry taken from the colour style ("auto" or an index).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2012/chartStyle")]
    public class CT_StyleColor
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string val;
    }
}
