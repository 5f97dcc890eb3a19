/*
 * Maps a group transform for XmlSerializer. off and ext give the group's own position and size,
 * and chOff and chExt give its child coordinate space. Rotation and flip attributes are left out
 * when they hold their defaults.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Position and size of a group and of its child coordinate space.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_GroupTransform2D
    {
        [System.Xml.Serialization.XmlElementAttribute("off")]
        public CT_Point2D off;

        [System.Xml.Serialization.XmlElementAttribute("ext")]
        public CT_PositiveSize2D ext;

        /// <summary>
        /// chOff and chExt use the same point and size types as off and ext but describe the child
        /// space. A null value omits that element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("chOff")]
        public CT_Point2D chOff;

        [System.Xml.Serialization.XmlElementAttribute("chExt")]
        public CT_PositiveSize2D chExt;

        /// <summary>
        /// rot, flipH and flipV pair DefaultValue with equal initializers. A value equal to the
        /// default is not written, and a missing attribute reads back as that default.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("rot")]
        public int rot = 0;

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("flipH")]
        public bool flipH = false;

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("flipV")]
        public bool flipV = false;
    }
}
