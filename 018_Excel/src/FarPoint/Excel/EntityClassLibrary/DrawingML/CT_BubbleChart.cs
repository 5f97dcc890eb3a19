/*
 * A bubble chart's children as fields, serialized in declaration order with null ones omitted.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A bubble chart.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_BubbleChart
    {
        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors;

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_BubbleSer[] ser;

        /// <summary>
        /// A CT_Boolean element, so its val is written whenever the element is not null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("bubble3D")]
        public CT_Boolean bubble3D;

        [System.Xml.Serialization.XmlElementAttribute("bubbleScale")]
        public CT_BubbleScale bubbleScale;

        [System.Xml.Serialization.XmlElementAttribute("showNegBubbles")]
        public CT_Boolean showNegBubbles;

        /// <summary>
        /// Written just before the axId list, following the declaration order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sizeRepresents")]
        public CT_SizeRepresents sizeRepresents;

        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId;
    }
}
