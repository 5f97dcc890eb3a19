/*
 * Maps the text body properties element: an optional autofit child and many optional attributes.
 * Most value-type attributes pair with a Specified flag that controls whether they are written,
 * while vert and the string insets follow other rules noted below.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The body properties of text: rotation, insets, wrapping, anchoring and fitting.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_TextBodyProperties
    {
        /// <summary>
        /// When this is non-null, it is written as an empty spAutoFit child.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("spAutoFit")]
        public CT_TextShapeAutofit spAutoFit;

        /// <summary>
        /// rot is written only if rotSpecified is true, and XmlSerializer sets that flag when the
        /// attribute is read. The same pairing holds for the other Specified fields here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int rot;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rotSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool spcFirstLastPara;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool spcFirstLastParaSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TextVertOverflowType vertOverflow;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vertOverflowSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TextHorzOverflowType horzOverflow;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool horzOverflowSpecified;

        /// <summary>
        /// vert has no Specified flag, so it is always written, defaulting to the enum's zero
        /// member.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TextVerticalType vert;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TextWrappingType wrap;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wrapSpecified;

        /// <summary>
        /// The insets are kept as strings, written as they are when non-null and omitted when null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lIns;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string tIns;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rIns;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bIns;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TextAnchoringType anchor;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool anchorSpecified;

        /// <summary>
        /// anchorCtr="false" is written only when anchorCtrSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool anchorCtr;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool anchorCtrSpecified;
    }
}
