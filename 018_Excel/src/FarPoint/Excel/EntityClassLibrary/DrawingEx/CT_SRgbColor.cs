/*
 * Maps a colour element's val attribute to a byte array for XmlSerializer.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A colour by its red, green and blue bytes.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_SRgbColor
    {
        /// <summary>
        /// XmlSerializer reads and writes this byte array as the text of the val attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte[] val;
    }
}
