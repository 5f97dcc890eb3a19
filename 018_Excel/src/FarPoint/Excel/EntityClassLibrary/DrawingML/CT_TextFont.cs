/*
 * Describes a typeface as XML attributes: the typeface name, panose bytes in hex, and the pitch
 * family and character set as signed bytes.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A typeface with its character set.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextFont
    {
        [System.Xml.Serialization.XmlAttributeAttribute("typeface")]
        public string typeface;

        /// <summary>
        /// hexBinary writes each byte as two hex digits; a null array omits panose.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("panose", DataType="hexBinary")]
        public byte[] panose;

        /// <summary>
        /// The field starts at the value its DefaultValue attribute names, so a new instance and
        /// the declared default agree; charset does the same with 1.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(0)]
        [System.Xml.Serialization.XmlAttributeAttribute("pitchFamily")]
        public sbyte pitchFamily = 0;

        [System.ComponentModel.DefaultValueAttribute(1)]
        [System.Xml.Serialization.XmlAttributeAttribute("charset")]
        public sbyte charset = 1;
    }
}
