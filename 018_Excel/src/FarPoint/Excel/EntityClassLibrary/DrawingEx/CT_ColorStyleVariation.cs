namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A variation of a colour style: the luminance and tint transforms given to its colours on a later cycle.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ColorStyleVariation
    {
        [System.Xml.Serialization.XmlElementAttribute("tint")]
        public CT_PositiveFixedPercentage[] tint;

        [System.Xml.Serialization.XmlElementAttribute("lumMod")]
        public CT_Percentage[] lumMod;

        [System.Xml.Serialization.XmlElementAttribute("lumOff")]
        public CT_Percentage[] lumOff;
    }
}
