namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A stop of a gradient: position (thousandths of a percent, as text) and theme colour.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_GradientStop
    {
        [System.Xml.Serialization.XmlElementAttribute("schemeClr")]
        public CT_SchemeColor schemeClr;

        [System.Xml.Serialization.XmlAttributeAttribute("pos")]
        public string pos;

        [System.Xml.Serialization.XmlElementAttribute("srgbClr")]
        public CT_SRgbColor srgbClr;
    }
}
