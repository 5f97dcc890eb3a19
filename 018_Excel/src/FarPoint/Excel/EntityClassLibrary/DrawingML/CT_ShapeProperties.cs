/*
 * Maps a shape's visual properties element, where each non-null field becomes a child element in
 * field order. The bwMode attribute is governed by its Specified flag. Fill, geometry and effect
 * choices are separate fields, not one choice slot, so the serializer writes every one that is
 * set.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Visual properties of a shape: transform, geometry, fill, line, effects and 3-D settings.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_ShapeProperties
    {
        /// <summary>
        /// Null leaves xfrm out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("xfrm")]
        public CT_Transform2D xfrm;

        /// <summary>
        /// Custom and preset geometry are separate fields; each non-null one is written, custom
        /// first.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("custGeom")]
        public CT_CustomGeometry2D custGeom;

        [System.Xml.Serialization.XmlElementAttribute("prstGeom")]
        public CT_PresetGeometry2D prstGeom;

        /// <summary>
        /// The five fill fields are written when non-null, in the order noFill, solidFill,
        /// gradFill, blipFill, pattFill.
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

        /// <summary>
        /// Outline; null leaves ln out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ln")]
        public CT_LineProperties ln;

        /// <summary>
        /// effectLst and effectDag are each written when non-null, list first.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("effectLst")]
        public CT_EffectList effectLst;

        [System.Xml.Serialization.XmlElementAttribute("effectDag")]
        public CT_EffectContainer effectDag;

        /// <summary>
        /// scene3d keeps its content as raw XML elements, so it round-trips without being
        /// interpreted.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("scene3d")]
        public CT_Scene3D scene3d;

        /// <summary>
        /// Null leaves sp3d out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sp3d")]
        public CT_Shape3D sp3d;

        /// <summary>
        /// Null leaves extLst out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList extLst;

        /// <summary>
        /// Written only when bwModeSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("bwMode")]
        public ST_BWMode bwMode;

        /// <summary>
        /// The serializer sets it true when bwMode is read; set it before writing, or bwMode is
        /// dropped.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bwModeSpecified;
    }
}
