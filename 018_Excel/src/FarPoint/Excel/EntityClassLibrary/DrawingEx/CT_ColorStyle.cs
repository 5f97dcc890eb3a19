namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The colour style of a chart: its theme colours, the variations cycled through, and how points take them (meth: cycle, withinLinear, withinLinearReversed).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ColorStyle
    {
        [System.Xml.Serialization.XmlElementAttribute("schemeClr")]
        public CT_SchemeColor[] schemeClr;

        [System.Xml.Serialization.XmlElementAttribute("variation")]
        public CT_ColorStyleVariation[] variation;

        [System.Xml.Serialization.XmlAttributeAttribute("meth")]
        public string meth;
    }
}
