/*
 * Maps an rgbColor entry of the palette.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>An ARGB color of the palette.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_RgbColor
    {
        /// <summary>
        /// DataType hexBinary makes XmlSerializer write the bytes as hex digits and parse them
        /// back, two digits per byte, so four bytes give eight digits.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("rgb", DataType="hexBinary")]
        public byte[] rgb;
    }
}
