/*
 * Maps the visual properties of a group for XmlSerializer. These are the transform, fill, effect,
 * scene and extension elements, plus an optional bwMode attribute. Each element field is written
 * only when non-null. bwMode is gated by its Specified flag.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Visual properties of a group.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_GroupShapeProperties
    {
        [System.Xml.Serialization.XmlElementAttribute("xfrm")]
        public CT_GroupTransform2D xfrm;

        /// <summary>
        /// noFill, solidFill, gradFill, blipFill and pattFill are separate fields. Each non-null
        /// one is written as its own element, so a caller picking a fill sets just the one it
        /// wants.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("noFill")]
        public CT_NoFillProperties noFill;

        [System.Xml.Serialization.XmlElementAttribute("solidFill")]
        public CT_SolidColorFillProperties solidFill;

        [System.Xml.Serialization.XmlElementAttribute("gradFill")]
        public CT_GradientFillProperties gradFill;

        [System.Xml.Serialization.XmlElementAttribute("blipFill")]
        public CT_BlipFillProperties blipFill;

        [System.Xml.Serialization.XmlElementAttribute("pattFill")]
        public CT_PatternFillProperties pattFill;

        [System.Xml.Serialization.XmlElementAttribute("effectLst")]
        public CT_EffectList effectLst;

        [System.Xml.Serialization.XmlAttributeAttribute("bwMode")]
        public ST_BWMode bwMode;

        /// <summary>
        /// bwMode is an enum and always holds some value. This flag decides whether it is written,
        /// and the serializer sets the flag to true when the attribute is read. With the flag
        /// false, bwMode keeps its default and is not emitted.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bwModeSpecified;

        /// <summary>
        /// effectDag is declared after effectLst and bwMode. Moving these fields changes the order
        /// in which their elements are written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("effectDag")]
        public CT_EffectContainer effectDag;

        [System.Xml.Serialization.XmlElementAttribute("scene3d")]
        public CT_Scene3D scene3d;

        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList extLst;
    }
}
