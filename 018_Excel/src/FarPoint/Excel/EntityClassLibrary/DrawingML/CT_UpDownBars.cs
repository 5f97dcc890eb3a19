/*
 * Groups the gap width and the two bar sets. CT_UpDownBar is used twice, told apart only by the
 * upBars and downBars element names, and null members are left out.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The up and down bars of a line chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_UpDownBars
    {
        [System.Xml.Serialization.XmlElementAttribute("gapWidth")]
        public CT_GapAmount gapWidth;

        [System.Xml.Serialization.XmlElementAttribute("upBars")]
        public CT_UpDownBar upBars;

        [System.Xml.Serialization.XmlElementAttribute("downBars")]
        public CT_UpDownBar downBars;
    }
}
