/*
 * Holds an arc step of a path: width and height radii, start angle and swing angle.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>An arc of a path: radii, start angle and swing angle.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Path2DArcTo
    {
        /// <summary>
        /// Kept as strings because DrawingML allows either a number or a guide name here, so
        /// nothing is parsed at this level.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("wR")]
        public string wR;

        /// <summary>
        /// The height radius; it is a string for the same reason.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("hR")]
        public string hR;

        /// <summary>
        /// The start angle, as a number or guide name.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("stAng")]
        public string stAng;

        /// <summary>
        /// The swing angle, as a number or guide name.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("swAng")]
        public string swAng;
    }
}
